// Stand-in for the engine's scene bookkeeping: root objects, component lifecycle (Awake/OnEnable/Start/OnDisable/OnDestroy), destroy queue.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class World
    {
        private static int nextId;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly HashSet<GameObject> allObjects = new HashSet<GameObject>();
        private static readonly HashSet<ScriptableObject> scriptableObjects = new HashSet<ScriptableObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<AI.NavMeshAgent> agents = new List<AI.NavMeshAgent>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();

        internal static int NextInstanceId() => --nextId;

        // Forgets the whole world: every object is marked destroyed without any message.
        internal static void Reset()
        {
            foreach (var go in allObjects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (var so in scriptableObjects) so.m_Destroyed = true;
            allObjects.Clear();
            scriptableObjects.Clear();
            roots.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            colliders.Clear();
            bodies.Clear();
            cameras.Clear();
            agents.Clear();
            destroyQueue.Clear();
            delayedDestroy.Clear();
            nextId = 0;
        }

        internal static void RegisterGameObject(GameObject go)
        {
            allObjects.Add(go);
            if (!go.m_IsAsset) roots.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so) => scriptableObjects.Add(so);

        // ---- hierarchy ----
        // An object taken out of its parent stays in its root's scene: under a DontDestroyOnLoad root, it is kept too.
        internal static void Reparent(Transform t, Transform p)
        {
            if (t.m_Parent != null && p == null) t.m_GameObject.m_DontDestroy = t.root.m_GameObject.m_DontDestroy;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else roots.Remove(t.m_GameObject);
            t.m_Parent = p;
            if (p != null) p.m_Children.Add(t);
            else if (!t.m_GameObject.m_IsAsset && !t.m_GameObject.m_Destroyed) roots.Add(t.m_GameObject);
        }

        internal static void SetRootIndex(Transform t, int index)
        {
            if (!roots.Remove(t.m_GameObject)) return;
            roots.Insert(Mathf.Clamp(index, 0, roots.Count), t.m_GameObject);
        }

        internal static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var c in go.m_Transform.m_Children) Subtree(c.m_GameObject, into);
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.ActiveChain) yield break;
            var stack = new Stack<GameObject>();
            stack.Push(go);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (g.m_Destroyed) continue;
                if (!includeInactive && !g.m_Active) continue;
                foreach (var c in g.m_Components.ToArray()) if (!c.m_Destroyed) yield return c;
                var children = g.m_Transform.m_Children;
                for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].m_GameObject);
            }
        }

        internal static IEnumerable<Component> ComponentsInParent(GameObject go)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                if (!g.ActiveChain) continue;
                foreach (var c in g.m_Components.ToArray()) if (!c.m_Destroyed) yield return c;
            }
        }

        internal static IEnumerable<GameObject> AllActiveGameObjects()
        {
            foreach (var root in roots.ToArray())
            {
                if (!root.m_Active) continue;
                var stack = new Stack<GameObject>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    GameObject g = stack.Pop();
                    if (!g.m_Active || g.m_Destroyed) continue;
                    yield return g;
                    var children = g.m_Transform.m_Children;
                    for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].m_GameObject);
                }
            }
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (var so in scriptableObjects) if (!so.m_Destroyed && type.IsInstanceOfType(so)) list.Add(so);
                return list;
            }
            foreach (var g in AllActiveGameObjects())
            {
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        // GameObject.Find: "A/B/C" is a path from a root object; a plain name is searched among all active objects.
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in AllActiveGameObjects()) if (g.name == name) return g;
                return null;
            }
            // A path here always starts at a root object, with or without a leading slash. In
            // Unity a path without a leading slash can also match where its first name sits deeper
            // in the hierarchy.
            return FindPath(name, true);
        }

        // Finds an object by its path from a root ("UIMain/Canvas/Window"); with activeOnly, only active objects.
        internal static GameObject FindPath(string path, bool activeOnly)
        {
            path = path.Trim('/');
            foreach (var root in roots.ToArray())
            {
                // A root's name may hold a slash itself (objects named after their resource path).
                if (root.m_Destroyed || (path != root.name && !path.StartsWith(root.name + "/"))) continue;
                if (activeOnly && !root.m_Active) continue;
                string[] parts = path.Substring(root.name.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                Transform t = FindBelow(root.m_Transform, parts, 0, activeOnly);
                if (t != null) return t.m_GameObject;
            }
            return null;
        }

        // Siblings may share a name (several clones of one view): each is tried in turn, or
        // "Name#n" picks the n-th (from 0) child of that name (rows of a list).
        private static Transform FindBelow(Transform t, string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.m_Children)
                if (!c.m_Destroyed && c.m_GameObject.name == parts[i] && (!activeOnly || c.m_GameObject.m_Active))
                {
                    Transform found = FindBelow(c, parts, i + 1, activeOnly);
                    if (found != null) return found;
                }
            Transform nth = Nth(t, parts[i], activeOnly);
            return nth == null ? null : FindBelow(nth, parts, i + 1, activeOnly);
        }

        private static Transform Nth(Transform t, string part, bool activeOnly)
        {
            int hash = part.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out int n)) return null;
            foreach (var c in t.m_Children)
                if (!c.m_Destroyed && c.m_GameObject.name == part.Substring(0, hash) && (!activeOnly || c.m_GameObject.m_Active) && n-- == 0) return c;
            return null;
        }

        // ---- components ----
        internal static Component AddComponent(GameObject go, Type type, bool runMessages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError($"AddComponent: '{type}' is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return MakeRect(go);
            AddRequired(go, type, runMessages);
            Component c = CreateComponent(go, type);
            if (runMessages && c is MonoBehaviour b && go.activeInHierarchy) Awaken(b);
            return c;
        }

        // The components that [RequireComponent] on the type asks for, added when missing.
        internal static void AddRequired(GameObject go, Type type, bool runMessages)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && go.GetComponent(r) == null) AddComponent(go, r, runMessages);
        }

        // A new component on the object, no messages sent and no required components added.
        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform)) return MakeRect(go);
            var c = (Component)Activator.CreateInstance(type, true);
            Serial.Normalize(c);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset) { behaviours.Add(mb); Messages.Seen(type); }
            c.OnAdded();
            return c;
        }

        // Turns the object's Transform into a RectTransform (as UI components require), keeping pose and children.
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.m_Transform is RectTransform existing) return existing;
            Transform old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            old.CopyTo(rt);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (var c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            go.m_Transform = rt;
            go.m_Components[0] = rt;
            old.m_Destroyed = true;
            return rt;
        }

        // Awake once, then OnEnable when enabled; queues Start.
        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject.m_IsAsset) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnabledCalled = true;
                if (!mb.m_Started) pendingStart.Add(mb);
                Messages.Call(mb, "OnEnable");
            }
        }

        // Sends Awake/OnEnable to everything under `go` that is active in the hierarchy (after AddComponent, Instantiate or SetActive).
        internal static void AwakenTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) Awaken(mb);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (!child.m_Destroyed) AwakenTree(child.m_GameObject);
        }

        private static void DisableTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_EnabledCalled)
                {
                    mb.m_EnabledCalled = false;
                    Scheduler.StopAll(mb);
                    Messages.Call(mb, "OnDisable");
                }
                else if (c is MonoBehaviour idle) Scheduler.StopAll(idle);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (!child.m_Destroyed && child.m_GameObject.m_Active) DisableTree(child.m_GameObject);
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) AwakenTree(go);
            else DisableTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Awaken(mb);
            else if (mb.m_EnabledCalled)
            {
                mb.m_EnabledCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        // Start for every component enabled since the last call, before its first Update.
        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100 && pendingStart.Count > 0; guard++)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        // Calls `message` on every started, active and enabled MonoBehaviour (`before` is told each one first).
        internal static void Broadcast(string message, Action<MonoBehaviour> before = null)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                if (Messages.Find(mb.GetType(), message, 0) == null) continue;
                before?.Invoke(mb);
                Messages.Call(mb, message);
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static bool dirty;

        // Drops destroyed components from the engine's lists (done once per frame rather than on each destroy).
        internal static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            behaviours.RemoveAll(b => b.m_Destroyed);
            pendingStart.RemoveAll(b => b.m_Destroyed);
            colliders.RemoveAll(c => c.m_Destroyed);
            bodies.RemoveAll(b => b.m_Destroyed);
            cameras.RemoveAll(c => c.m_Destroyed);
            agents.RemoveAll(a => a.m_Destroyed);
        }

        internal static void FlushDestroyQueue()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
                if (Time.time >= delayedDestroy[i].Value - 1E-5f)
                {
                    destroyQueue.Add(delayedDestroy[i].Key);
                    delayedDestroy.RemoveAt(i);
                }
            for (int guard = 0; guard < 100 && destroyQueue.Count > 0; guard++)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) if ((object)o != null && !o.m_Destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                {
                    var tree = new List<GameObject>();
                    Subtree(go, tree);
                    if (go.activeInHierarchy) DisableTree(go);
                    foreach (var g in tree)
                        foreach (var c in g.m_Components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
                    if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                    roots.Remove(go);
                    foreach (var g in tree)
                    {
                        foreach (var c in g.m_Components) Forget(c);
                        g.m_Destroyed = true;
                        allObjects.Remove(g);
                    }
                    break;
                }
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
                    break;
                case Component c:
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.m_EnabledCalled)
                        {
                            mb.m_EnabledCalled = false;
                            Messages.Call(mb, "OnDisable");
                        }
                        if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                    }
                    c.m_GameObject?.m_Components.Remove(c);
                    Forget(c);
                    break;
                }
                case ScriptableObject so:
                    if (so.m_EnabledCalled) { so.m_EnabledCalled = false; Messages.Call(so, "OnDisable"); }
                    Messages.Call(so, "OnDestroy");
                    so.m_Destroyed = true;
                    scriptableObjects.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            dirty = true;
        }

        // Scene change: every root object not marked DontDestroyOnLoad is destroyed (with messages).
        internal static void UnloadScene()
        {
            foreach (var root in roots.ToArray())
                if (!root.m_DontDestroy && !root.m_Destroyed) DestroyNow(root);
        }
    }
}
