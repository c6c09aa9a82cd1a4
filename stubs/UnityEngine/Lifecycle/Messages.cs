// Stand-in for Unity's script messaging: methods found by name through the class hierarchy (any visibility), cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, int), MethodInfo> s_ByArity = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_ForValue = new Dictionary<(Type, string, Type), MethodInfo>();

        // The most derived method of that name taking argCount parameters (invoked virtually).
        static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_ByArity.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            s_ByArity[key] = found;
            return found;
        }

        // A lifecycle message with no argument.
        internal static void Send(Component target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m != null) Invoke(m, target, null);
        }

        internal static void Send(Component target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null) Invoke(m, target, new[] { arg });
        }

        // SendMessage: a one-parameter method that accepts the value, else a parameterless one.
        internal static bool SendWithValue(Component target, string name, object value)
        {
            Type type = target.GetType();
            var key = (type, name, value?.GetType());
            MethodInfo m;
            if (!s_ForValue.TryGetValue(key, out m))
            {
                MethodInfo one = null, none = null;
                for (Type t = type; t != null; t = t.BaseType)
                    foreach (MethodInfo c in t.GetMethods(Declared))
                    {
                        if (c.Name != name || c.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = c.GetParameters();
                        if (ps.Length == 0 && none == null) none = c;
                        else if (ps.Length == 1 && one == null && Accepts(ps[0].ParameterType, value)) one = c;
                    }
                m = value != null ? (one ?? none) : (none ?? one);
                s_ForValue[key] = m;
            }
            if (m == null) return false;
            Invoke(m, target, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        static bool Accepts(Type p, object value)
        {
            if (value == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
            return p.IsInstanceOfType(value);
        }

        // Exceptions from game code are logged, as Unity does, so the frame goes on.
        static void Invoke(MethodInfo m, object target, object[] args)
        {
            // The return value is discarded, so a Start declared as IEnumerator only creates its
            // enumerator and its body never runs here, whereas Unity starts such a Start as a
            // coroutine.
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
