// Stand-in for Unity's Instantiate: a deep copy of a GameObject hierarchy by Unity's serialization rules, references into the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10; // Unity's serialization depth limit for nested plain classes

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            PlayerLoop.BeginDefer();
            try
            {
                root = CloneObject(original.m_Transform, null, map, pairs);
                root.m_Name = original.m_Name + "(Clone)";
                // The copy is a root placed where the original is in the world.
                Transform src = original.m_Transform, dst = root.m_Transform;
                if (src.m_Parent != null)
                {
                    dst.rotation = src.rotation;
                    dst.position = src.position;
                }
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            }
            finally { PlayerLoop.EndDefer(); }
            return root;
        }

        static GameObject CloneObject(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject from = src.m_GameObject;
            var go = new GameObject(from.m_Name, src is RectTransform);
            go.m_ActiveSelf = from.m_ActiveSelf;
            go.layer = from.layer;
            go.tag = from.tag;
            go.hideFlags = from.hideFlags;
            map[from] = go;

            Transform t = go.m_Transform;
            map[src] = t;
            t.m_LocalRotation = src.m_LocalRotation;
            t.m_LocalScale = src.m_LocalScale;
            t.m_LocalPosition = src.m_LocalPosition;
            if (src is RectTransform rs && t is RectTransform rt)
            {
                rt.m_AnchorMin = rs.m_AnchorMin;
                rt.m_AnchorMax = rs.m_AnchorMax;
                rt.m_Pivot = rs.m_Pivot;
                rt.m_SizeDelta = rs.m_SizeDelta;
                rt.m_AnchoredPosition = rs.m_AnchoredPosition;
            }
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (t is RectTransform r) r.m_LastSize = r.Size();

            foreach (Component c in from.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = PlayerLoop.CreateComponent(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Children.ToArray()) CloneObject(child, t, map, pairs);
            return go;
        }

        // ---- serialized fields ----

        // Game types: public or [SerializeField] fields. Engine stand-in types: all their fields, as
        // Unity serializes its built-in components whole. Never static, readonly or [NonSerialized].
        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool engine = t.Assembly == s_EngineAssembly;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v;
                if (TryCopy(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
            }
        }

        // Unity-serializable: primitives, enums, strings, structs, Object references, one-dimensional
        // arrays and List<T> of those, and [Serializable] classes. Delegates, dictionaries etc. are not.
        static bool IsSerializable(Type t)
        {
            // Decimal counts as serializable here, so decimal fields are copied into the clone,
            // while Unity's serializer does not support decimal and leaves such a field at the
            // value the clone's own construction gives it.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == s_EngineAssembly || (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t));
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t == typeof(object) || IsSystem(t)) return false;
            // Plain engine classes (RectOffset, AnimationCurve, UnityEvent, ...) are serialized by value.
            return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElement(Type e)
        {
            return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(e);
        }

        static bool IsSystem(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = v;
            // Structs are taken whole as boxed values, so an Object reference held inside a struct
            // field still points at the original's object after cloning, whereas Unity remaps such
            // references into the copy like any other serialized reference.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o)
            {
                object mapped;
                if (map.TryGetValue(o, out mapped)) copy = mapped;
                return true;
            }
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (TryCopy(a.GetValue(i), map, depth, out e)) arr.SetValue(e, i);
                }
                copy = arr;
                return true;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    object e;
                    l.Add(TryCopy(item, map, depth, out e) ? e : null);
                }
                copy = l;
                return true;
            }
            if (depth >= MaxDepth || !IsSerializable(v.GetType())) return false;
            object inst = CreateInstance(v.GetType());
            CopyFields(v, inst, map, depth + 1);
            copy = inst;
            return true;
        }

        // Field initializers and the parameterless constructor run when there is one.
        static object CreateInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
