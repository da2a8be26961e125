// Stand-in for Unity's message dispatch: methods found by name through reflection (private too), cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        // All instance methods of that name, most derived first.
        static MethodInfo[] All(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] r)) return r;
            var l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition) l.Add(m);
            r = l.ToArray();
            s_cache[(type, name)] = r;
            return r;
        }

        internal static MethodInfo FindForArg(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in All(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; }
                else if (ps.Length == 1 && one == null && hasArg)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) one = m;
                }
            }
            return arg == null ? (none ?? one) : (one ?? none);
        }

        internal static object Invoke(Component target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static void RunResult(Component target, object result)
        {
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                Coroutines.Start(mb, routine, null);
        }

        internal static void CallLifecycle(Component target, string name)
        {
            MethodInfo m = FindForArg(target.GetType(), name, null, false);
            if (m == null) return;
            // Here an IEnumerator returned by any lifecycle message, Awake included, starts a
            // coroutine. Unity does not run Awake as a coroutine.
            RunResult(target, Invoke(target, m, null));
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                MethodInfo m = FindForArg(c.GetType(), name, arg, true);
                if (m == null) continue;
                any = true;
                RunResult(c, Invoke(c, m, arg));
            }
            return any;
        }
    }
}
