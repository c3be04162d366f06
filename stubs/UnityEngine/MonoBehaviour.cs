// Stand-in for UnityEngine's Behaviour, MonoBehaviour and ScriptableObject, with the reflective message dispatch (Awake, Update, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                World.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => ReferenceEquals(c.m_Root, routine));
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => ReferenceEquals(c, routine));
        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        // ---- invoke ----
        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
        public bool IsInvoking() => Scheduler.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);
    }

    public class ScriptableObject : Object
    {
        internal bool m_EnabledCalled;

        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// An unknown class name gives null here with nothing logged, while Unity also logs a
        /// message that no script has that name.
        /// </summary>
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = TypeFinder.Find(className);
            return t != null ? CreateInstance(t) : null;
        }
        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);

        // Creates the instance, lets `fill` set its serialized fields, then runs Awake and OnEnable as Unity does.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serial.Normalize(so);
            fill?.Invoke(so);
            World.RegisterScriptableObject(so);
            Messages.Call(so, "Awake");
            if (!so.m_Destroyed)
            {
                so.m_EnabledCalled = true;
                Messages.Call(so, "OnEnable");
            }
            return so;
        }
    }

    // Finds Unity's message methods (Awake, Update, OnTriggerEnter, ...) on a type and its bases whatever their access, and calls them.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The behaviour types that have been in the world and, per message, whether one of them has it.
        private static readonly HashSet<Type> s_Types = new HashSet<Type>();
        private static readonly Dictionary<string, bool> s_Received = new Dictionary<string, bool>();

        public static void Seen(Type type)
        {
            if (s_Types.Add(type)) s_Received.Clear();
        }

        public static bool Received(string name)
        {
            if (!s_Received.TryGetValue(name, out bool any))
            {
                foreach (var t in s_Types) if (Find(t, name, -1) != null) { any = true; break; }
                s_Received[name] = any;
            }
            return any;
        }

        // argCount: 0 = a method without parameters, 1 = one parameter, -1 = either (the one-parameter form preferred).
        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            lock (cache)
            {
                if (cache.TryGetValue(key, out MethodInfo found)) return found;
                MethodInfo result = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo zero = null, one = null;
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0) zero = m; else if (n == 1) one = m;
                    }
                    result = argCount == 0 ? zero : argCount == 1 ? one : (one ?? zero);
                    if (result != null) break;
                }
                cache[key] = result;
                return result;
            }
        }

        public static bool Has(object target, string name) => Find(target.GetType(), name, -1) != null;

        public static bool Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(m, target, null);
            return true;
        }

        // Calls name(arg) when the method takes one parameter, name() when it takes none.
        public static bool Call(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, -1);
            if (m == null) return false;
            Invoke(m, target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        public static bool SendWithArgument(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null ? 1 : -1);
            if (m == null) m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(m, target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        public static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
        }
    }

    // Looks a type up by simple or full name in every loaded assembly (UnityEngine stand-ins and the project's own).
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        public static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (cache)
            {
                if (cache.TryGetValue(name, out Type found)) return found;
                LoadReferences();
                Type result = null;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = asm.GetType(name, false);
                    if (t != null) { result = t; break; }
                }
                if (result == null)
                {
                    // Simple names: prefer UnityEngine's own types, then the project's.
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (asm.IsDynamic || !IsGameAssembly(asm)) continue;
                        Type[] types;
                        try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (var t in types)
                        {
                            if (t == null || t.Name != name) continue;
                            if (result == null || (t.Namespace ?? "").StartsWith("UnityEngine") || t.Namespace == "TMPro") result = t;
                        }
                        if (result != null && ((result.Namespace ?? "").StartsWith("UnityEngine") || result.Namespace == "TMPro")) break;
                    }
                }
                cache[name] = result;
                return result;
            }
        }

        private static bool loaded;

        // Assemblies load lazily: make sure the ones that build on the stand-in (the project's "Game") are in.
        private static void LoadReferences()
        {
            if (loaded) return;
            loaded = true;
            var roots = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null) roots.Add(entry);
            foreach (var asm in roots)
            {
                if (asm.IsDynamic || !IsGameAssembly(asm)) continue;
                foreach (var r in asm.GetReferencedAssemblies())
                {
                    try { Assembly.Load(r); } catch (Exception) { }
                }
            }
        }

        private static bool IsGameAssembly(Assembly asm)
        {
            Assembly stubs = typeof(Object).Assembly;
            if (asm == stubs) return true;
            foreach (var r in asm.GetReferencedAssemblies()) if (r.Name == stubs.GetName().Name) return true;
            return false;
        }
    }
}
