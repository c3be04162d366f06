// Stand-in for UnityEngine.Object (names, instance ids, Unity's null semantics, Instantiate/Destroy) and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool m_Destroyed;
        private int m_InstanceID;

        public Object()
        {
            m_InstanceID = World.NextInstanceId();
        }

        public virtual string name { get => m_Name; set => m_Name = value ?? string.Empty; }

        public int GetInstanceID() => m_InstanceID;

        public override string ToString() => (this == null ? "null" : name) + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && this == null);
        public override int GetHashCode() => m_InstanceID;

        internal bool IsAlive => !m_Destroyed;

        // Instantiate of a plain asset (material, mesh, ...): a shallow copy with its own identity.
        internal virtual Object CloneObject()
        {
            var o = (Object)MemberwiseClone();
            o.m_InstanceID = World.NextInstanceId();
            o.m_Destroyed = false;
            return o;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed;
            bool yNull = (object)y == null || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => (object)exists != null && !exists.m_Destroyed;

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed || IsAsset(obj)) return;
            World.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || IsAsset(obj)) return;
            World.DestroyNow(obj);
        }

        // A loaded prefab (a template outside the scene) cannot be destroyed, as Unity refuses to destroy assets.
        private static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.m_GameObject;
            if (go == null || !go.m_IsAsset) return false;
            Debug.LogError("Destroying assets is not permitted to avoid data loss: " + go.name);
            return true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // This stub marks the root of a child object's hierarchy to survive scene loads, while
            // Unity warns that DontDestroyOnLoad only works for root GameObjects and leaves the
            // child as it is.
            go.transform.root.gameObject.m_DontDestroy = true;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in World.FindObjectsOfType(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in World.FindObjectsOfType(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    // ---- attributes (inspector and serialization markers) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min; public readonly float max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    /// <summary>
    /// The menu name and order are dropped in this stub, while Unity's AddComponentMenu keeps them
    /// as its componentMenu and componentOrder members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The item name and validate flag are dropped in this stub, while Unity's ContextMenu keeps
    /// them as its menuItem and validate fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } public ContextMenu(string itemName, bool isValidateFunction) { } }
}
