// Stand-in for UnityEngine's JsonUtility: Newtonsoft.Json driven by a contract resolver with Unity's serializer rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            DateParseHandling = DateParseHandling.None,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        });

        // Null gives "", and a value that is not an object (number, string, array, list) gives "{}".
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            // An engine object such as a GameObject or Transform passes this test and is written
            // as "{}", because SerializedFields stops at engine classes; Unity's ToJson instead
            // throws an ArgumentException for engine types.
            if (!UnityContractResolver.IsObjectType(obj.GetType())) return "{}";
            var sb = new StringBuilder();
            using (var w = new JsonTextWriter(new StringWriter(sb)))
            {
                UnityContractResolver.writing = true;
                try { serializer.Serialize(w, obj); }
                finally { UnityContractResolver.writing = false; }
            }
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // No check on T is made here, whereas Unity's FromJson throws an ArgumentException
            // when T is a MonoBehaviour or ScriptableObject type, since such objects can only be
            // filled through FromJsonOverwrite.
            return (T)Read(json, r => serializer.Deserialize(r, typeof(T)));
        }

        // Fills the existing object; fields whose keys are missing keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            Read(json, r => { serializer.Populate(r, objectToOverwrite); return null; });
        }

        static object Read(string json, Func<JsonReader, object> read)
        {
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)))
                {
                    r.DateParseHandling = DateParseHandling.None;
                    if (!r.Read() || r.TokenType != JsonToken.StartObject)
                        throw new ArgumentException("JSON must represent an object type.");
                    return read(r);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    // Unity's rules: public or [SerializeField] instance fields (not properties, [NonSerialized], static,
    // readonly or const), base class fields first; field types: primitives, string, enums (as numbers),
    // [Serializable] classes/structs, T[] and List<T> of those. Dictionaries, delegates, interfaces,
    // UnityEngine.Object references and anything else are skipped. Null strings, lists and nested
    // objects are written as "", [] and a default instance.
    class UnityContractResolver : DefaultContractResolver
    {
        [ThreadStatic] internal static bool writing; // nulls are replaced only while writing

        internal static bool IsObjectType(Type t)
        {
            return !(t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsUnityObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        static bool IsSimple(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

        static bool IsCustom(Type t)
        {
            return (t.IsClass || (t.IsValueType && !t.IsPrimitive && !t.IsEnum)) && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !IsUnityObject(t);
        }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        static bool IsFieldType(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return (t.IsArray ? t.GetArrayRank() == 1 : true) && (IsSimple(e) || IsCustom(e));
            return IsSimple(t) || IsCustom(t);
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (!IsObjectType(objectType) || Nullable.GetUnderlyingType(objectType) != null)
                return base.CreateContract(objectType);
            // Every other type is an object of fields, also one that derives from Dictionary.
            JsonObjectContract c = CreateObjectContract(objectType);
            if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
            {
                c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                c.DefaultCreatorNonPublic = false;
            }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return c;
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                // The stand-in's own engine classes (Object, Component, MonoBehaviour...) add no fields.
                if (IsUnityObject(t) && t.Assembly == typeof(Object).Assembly) break;
                if (t.Assembly == typeof(object).Assembly) break; // e.g. Dictionary<,> as a base class
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsFieldType(f.FieldType)) continue;
                    fields.Add(f);
                }
            return fields;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var props = new List<JsonProperty>();
            var names = new HashSet<string>();
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (!names.Add(f.Name)) continue;
                JsonProperty p = CreateProperty(f, MemberSerialization.Fields);
                p.PropertyName = f.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.HasMemberAttribute = true;
                // Lists and arrays are replaced; nested objects are filled in place.
                if (ElementType(f.FieldType) != null) p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                Func<object> def = DefaultFor(f.FieldType);
                if (def != null) p.ValueProvider = new NullAsDefault(p.ValueProvider, def);
                props.Add(p);
            }
            return props;
        }

        static Func<object> DefaultFor(Type t)
        {
            if (t == typeof(string)) return () => "";
            if (t.IsArray) return () => Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return () => Activator.CreateInstance(t);
            if (t.IsClass && !Reaches(t, t, new HashSet<Type>()))
            {
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) return () => ctor.Invoke(null);
                return () => RuntimeHelpers.GetUninitializedObject(t);
            }
            return null;
        }

        // True when a serialized field (or element) of from, directly or further down, has type target.
        static bool Reaches(Type from, Type target, HashSet<Type> seen)
        {
            if (!seen.Add(from)) return false;
            foreach (FieldInfo f in SerializedFields(from))
            {
                Type ft = ElementType(f.FieldType) ?? f.FieldType;
                if (ft == target) return true;
                if (IsCustom(ft) && Reaches(ft, target, seen)) return true;
            }
            return false;
        }

        class NullAsDefault : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Func<object> def;
            public NullAsDefault(IValueProvider inner, Func<object> def) { this.inner = inner; this.def = def; }
            public object GetValue(object target) { object v = inner.GetValue(target); return v == null && writing ? def() : v; }
            public void SetValue(object target, object value) { inner.SetValue(target, value); }
        }
    }
}
