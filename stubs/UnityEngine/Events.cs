// Stand-in for UnityEngine.Events: UnityAction delegates, UnityEvent with persistent calls (serialized, set in prefabs) and runtime listeners (not copied by Instantiate, as in Unity).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }

    // A call wired in the editor (here: in a prefab file): a public method of `target`, called with the event's
    // own argument (EventDefined, when the method takes it), with none, or with the stored argument of `mode`.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public PersistentListenerMode mode;
        public Object objectArg;
        public int intArg;
        public float floatArg;
        public string stringArg;
        public bool boolArg;

        internal void Invoke(object[] eventArgs)
        {
            if (target == null || string.IsNullOrEmpty(method)) return;
            var candidates = new List<MethodInfo>();
            foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (m.Name == method && m.GetParameters().Length <= 1) candidates.Add(m);
            MethodInfo chosen = null;
            object[] args = null;
            PersistentListenerMode use = mode;
            if (use == PersistentListenerMode.EventDefined)
            {
                if (eventArgs.Length == 1)
                    chosen = candidates.Find(m => m.GetParameters().Length == 1 && (eventArgs[0] == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(eventArgs[0])));
                if (chosen != null) args = eventArgs;
                else if (candidates.Exists(m => m.GetParameters().Length == 0)) use = PersistentListenerMode.Void;
                else if (candidates.Count == 1) use = ModeOf(candidates[0].GetParameters()[0].ParameterType);
            }
            if (chosen == null)
            {
                Type want = use == PersistentListenerMode.Int ? typeof(int) : use == PersistentListenerMode.Float ? typeof(float)
                    : use == PersistentListenerMode.String ? typeof(string) : use == PersistentListenerMode.Bool ? typeof(bool) : typeof(Object);
                if (use == PersistentListenerMode.Void) chosen = candidates.Find(m => m.GetParameters().Length == 0);
                else chosen = candidates.Find(m => m.GetParameters().Length == 1 && (m.GetParameters()[0].ParameterType == want || (use == PersistentListenerMode.Object && typeof(Object).IsAssignableFrom(m.GetParameters()[0].ParameterType))));
                if (chosen != null && use != PersistentListenerMode.Void)
                    args = new object[] { use == PersistentListenerMode.Int ? intArg : use == PersistentListenerMode.Float ? floatArg : use == PersistentListenerMode.String ? stringArg : use == PersistentListenerMode.Bool ? (object)boolArg : objectArg };
            }
            if (chosen == null)
            {
                Debug.LogError($"Persistent call: no method {target.GetType().Name}.{method} for mode {use}.");
                return;
            }
            try { chosen.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        }

        private static PersistentListenerMode ModeOf(Type t) =>
            t == typeof(int) ? PersistentListenerMode.Int : t == typeof(float) ? PersistentListenerMode.Float : t == typeof(string) ? PersistentListenerMode.String
            : t == typeof(bool) ? PersistentListenerMode.Bool : PersistentListenerMode.Object;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Listeners = new List<Delegate>();
        private List<Delegate> Listeners => m_Listeners ?? (m_Listeners = new List<Delegate>());

        protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }
        protected void Remove(Delegate d)
        {
            // Only the last listener equal to d is taken out here, unlike Unity, whose
            // RemoveListener removes every registered listener with the same target and method.
            int i = Listeners.LastIndexOf(d);
            if (i >= 0) Listeners.RemoveAt(i);
        }
        public void RemoveAllListeners() => Listeners.Clear();

        // Persistent calls first, then the listeners added by code, as Unity orders them.
        protected void Run(object[] args, Action<Delegate> call)
        {
            if (calls != null) foreach (var p in calls.ToArray()) p?.Invoke(args);
            foreach (var d in Listeners.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Run(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Run(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Run(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Run(new object[] { arg0, arg1, arg2 }, d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => Run(new object[] { arg0, arg1, arg2, arg3 }, d => ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3));
    }
}
