// Stand-in for UnityEngine's GameObject and Component: components, activation, tags, layers, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_DontDestroy;
        internal bool m_IsAsset;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, null) { }

        // asset: a template (a loaded prefab) kept outside the scene, never sent messages.
        internal GameObject(string name, bool asset, Type[] components)
        {
            this.name = name;
            m_IsAsset = asset;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            World.RegisterGameObject(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_IsAsset && !m_Destroyed && ActiveChain;
        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, which rejects a layer outside 0 to 31
        /// with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any non-empty string is accepted as a tag here, and null or empty becomes Untagged,
        /// unlike Unity, which throws for a tag that is not defined in the project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            World.ActivationChanged(this, before);
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)World.AddComponent(this, typeof(T), true);

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default;
        }
        internal Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        // Depth first from this object; inactive objects only when asked for.
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in World.ComponentsInChildren(this, includeInactive)) if (c is T t) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in World.ComponentsInChildren(this, includeInactive)) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // This object, then its parents; active ones only.
        public T GetComponentInParent<T>()
        {
            foreach (var c in World.ComponentsInParent(this)) if (c is T t) return t;
            return default;
        }

        // Calls the method on every MonoBehaviour of this object; an error when none has it.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Messages.Call(mb, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name) => World.Find(name);

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            // A tag that no active object carries, defined or not, gives an empty array here,
            // unlike Unity, which throws for a tag that is not defined.
            foreach (var go in World.AllActiveGameObjects()) if (go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject != null ? m_GameObject.m_Transform : null;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        // Called when the component has joined its object (built-in components register with the engine here).
        internal virtual void OnAdded() { }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        internal Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
    }
}
