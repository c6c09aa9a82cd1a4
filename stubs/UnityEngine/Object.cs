// Stand-in for UnityEngine.Object: identity with Unity's null semantics, Destroy, Instantiate and FindObject(s)OfType.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    public class Object
    {
        internal bool m_Destroyed;
        internal string m_Name;

        public Object() { }

        // A component shares the name of its GameObject.
        public string name
        {
            get { return this is Component c && c.m_GameObject is GameObject go ? go.m_Name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject is GameObject go) go.m_Name = value;
                else m_Name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        // Destruction waits for the end of the current (or next) frame; until then the object is alive.
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            PlayerLoop.ScheduleDestroy(obj);
        }

        // Unity's older name for Destroy.
        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            PlayerLoop.DestroyNow(obj);
        }

        /// <summary>
        /// This stub accepts only a GameObject, while Unity's DontDestroyOnLoad takes any Object
        /// and applies a component to its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject go)
        {
            if (go == null) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            PlayerLoop.MarkDontDestroy(go);
        }

        // The project instantiates GameObjects only.
        public static GameObject Instantiate(GameObject original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in PlayerLoop.FindLive(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in PlayerLoop.FindLive(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            // Two distinct destroyed objects compare equal in this stub, unlike Unity, which
            // compares two non-null references by instance ID and gives false.
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
    }
}
