// Stand-in for Unity's UnityEngine.Events: UnityEvent(s) with runtime listeners and inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
        }

        List<PersistentCall> m_persistent = new List<PersistentCall>();
        List<Delegate> m_calls = new List<Delegate>();

        /// <summary>Wires a call as the inspector would: invoked by reflection (private methods too).
        /// With no argument the event's own arguments are passed when the method takes them.</summary>
        public void AddPersistentCall(Object target, string methodName, object argument = null)
        {
            // Unity's runtime UnityEventBase offers no public way to add a persistent call; there
            // persistent calls come from serialized data set in the inspector or by editor-only
            // tools.
            m_persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }


        public void RemoveAllListeners() => m_calls.Clear();

        protected void AddCall(Delegate d) { if (d != null) m_calls.Add(d); }
        protected void RemoveCall(Delegate d) => m_calls.RemoveAll(c => c.Equals(d));

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall p in m_persistent.ToArray())
            {
                if (p.target == null) continue;
                MethodInfo m = FindMethod(p.target.GetType(), p.methodName, p.argument, args.Length);
                if (m == null)
                {
                    Debug.LogError("UnityEvent: no method " + p.methodName + " on " + p.target.GetType().Name);
                    continue;
                }
                object[] pass = m.GetParameters().Length == 0 ? null : p.argument != null ? new[] { p.argument } : args;
                Call(() => m.Invoke(p.target, pass));
            }
            foreach (Delegate d in m_calls.ToArray())
                Call(() => d.DynamicInvoke(args));
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static MethodInfo FindMethod(Type type, string name, object argument, int eventArgs)
        {
            int wanted = argument != null ? 1 : eventArgs;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == wanted && (argument == null || ps[0].ParameterType.IsInstanceOfType(argument))) return m;
                    if (ps.Length == 0 && argument == null) return m;
                }
            }
            return null;
        }

        /// <summary>Copy for Instantiate: persistent calls kept with their targets remapped; runtime listeners dropped (not serialized).</summary>
        internal UnityEventBase CloneRemapped(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.m_calls = new List<Delegate>();
            c.m_persistent = new List<PersistentCall>();
            foreach (PersistentCall p in m_persistent)
                c.m_persistent.Add(new PersistentCall { target = remap(p.target), methodName = p.methodName, argument = p.argument });
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }
}
