// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass): calls reach small C# stand-ins of the Java classes (AndroidJavaDevice.cs); off Android every use throws, as on a desktop player.
using System;
using System.Reflection;

namespace UnityEngine
{
    // A Java object (or, for AndroidJavaClass, a Java class). Methods and static fields are found by
    // their Java names on the stand-in's C# type; a returned object comes back wrapped again.
    public class AndroidJavaObject
    {
        readonly Type m_Class;
        readonly object m_Instance; // null for a class: only statics

        internal AndroidJavaObject(object instance)
        {
            m_Instance = instance;
            m_Class = instance.GetType();
        }

        internal AndroidJavaObject(string className)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new InvalidOperationException("Android bridge (" + className + "): Java classes are reachable only on an Android device.");
            m_Class = JavaClasses.Find(className);
        }

        public void Call(string methodName, params object[] args) => Invoke(m_Instance, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(m_Instance, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(null, methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            PropertyInfo p = m_Class.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (p == null) throw new InvalidOperationException("java.lang.NoSuchFieldError: " + m_Class.Name + "." + fieldName);
            return Result<T>(p.GetValue(null));
        }

        object Invoke(object target, string name, object[] args)
        {
            // Call("m", null) hands over one null argument, not none.
            object[] values = args == null ? new object[1] : Array.ConvertAll(args, a => a is AndroidJavaObject o ? o.m_Instance : a);
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in m_Class.GetMethods(flags))
                if (m.Name == name && Fits(m.GetParameters(), values))
                    return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + m_Class.Name + "." + name + " with " + values.Length + " argument(s)");
        }

        static bool Fits(ParameterInfo[] ps, object[] values)
        {
            if (ps.Length != values.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (values[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(values[i])) return false;
            return true;
        }

        static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value == null ? null : new AndroidJavaObject(value));
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
