// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass): off a device every use throws, as on a desktop player.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
            Unavailable("new " + className);
        }

        public void Call(string methodName, params object[] args) => Unavailable(methodName);
        public T Call<T>(string methodName, params object[] args) => Unavailable<T>(methodName);
        public void CallStatic(string methodName, params object[] args) => Unavailable(methodName);
        public T CallStatic<T>(string methodName, params object[] args) => Unavailable<T>(methodName);
        public T GetStatic<T>(string fieldName) => Unavailable<T>(fieldName);

        T Unavailable<T>(string member)
        {
            Unavailable(member);
            return default(T);
        }

        void Unavailable(string member)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new InvalidOperationException("Android bridge (" + m_ClassName + ": " + member + "): Java classes are reachable only on an Android device.");
            throw new InvalidOperationException("Android bridge (" + m_ClassName + ": " + member + "): the stand-in device has no Java classes.");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
