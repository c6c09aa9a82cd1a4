// Stand-in for UnityEngine's GameObject: components, activation, tag/layer and SendMessage over the stand-in player loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneSlot m_Scene;     // the scene (or asset store) of this object when it is a root
        internal bool m_Pending;        // created while lifecycle is deferred (scene build, Instantiate)
        internal bool m_Destroying;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform)
        {
            m_Name = name;
            PlayerLoop.RegisterObject(this);
            m_Transform = (Transform)PlayerLoop.CreateComponent(this, rectTransform ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.ReconcileTree(this);
        }

        // The scene this object belongs to: that of its root.
        internal SceneSlot Slot
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return t.m_GameObject.m_Scene;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
                return m_Transform as RectTransform ?? ReplaceTransformWithRect();
            if (componentType == typeof(Transform)) return m_Transform;
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.Name);
                return null;
            }
            Type unique = DisallowMultipleRoot(componentType);
            if (unique != null && FindComponent(unique) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + m_Name + " because such a component is already added to the game object!");
                return null;
            }
            // Only the attribute's first required type is added here, whereas Unity also adds the
            // second and third types a RequireComponent attribute names.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && FindComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);

            Component c = PlayerLoop.CreateComponent(this, componentType);
            if (c is Behaviour b) PlayerLoop.Reconcile(b);
            return c;
        }

        // The base-most type in the hierarchy marked [DisallowMultipleComponent], if any.
        static Type DisallowMultipleRoot(Type t)
        {
            Type found = null;
            for (Type x = t; x != null && x != typeof(Component); x = x.BaseType)
                if (x.IsDefined(typeof(DisallowMultipleComponent), false)) found = x;
            return found;
        }

        RectTransform ReplaceTransformWithRect()
        {
            Transform old = m_Transform;
            var rt = (RectTransform)PlayerLoop.CreateDetachedComponent(this, typeof(RectTransform));
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.m_Destroyed = true;
            rt.localPosition = old.m_LocalPosition;
            rt.m_LastSize = rt.Size();
            return rt;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        // Depth first, this object first; inactive objects (and their children) only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
        {
            GameObject go = t.m_GameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && c is T x) list.Add(x);
            foreach (Transform child in t.m_Children.ToArray()) CollectInChildren(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // This object first, then its ancestors; only active objects.
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T x) list.Add(x);
            }
            return list.ToArray();
        }

        // Calls the named method (any visibility) on every component of this active object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (!c.m_Destroyed && Messages.SendWithValue(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
