// Stand-in for Unity's serializer: which fields are serialized (public or [SerializeField], of serializable types), deep copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serial
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        // The serialized fields of a type, its bases' first, as Unity picks them.
        public static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
                var chain = new List<Type>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(Flags))
                    {
                        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        // Backing fields of auto-properties are skipped here even when marked
                        // [field: SerializeField], which Unity serializes.
                        if (f.Name.Contains("<")) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                var result = list.ToArray();
                cache[type] = result;
                return result;
            }
        }

        public static FieldInfo Field(Type type, string name)
        {
            foreach (var f in Fields(type)) if (f.Name == name) return f;
            return null;
        }

        public static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        public static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        public static bool IsSerializable(Type t) => IsSerializable(t, true);

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericTypeDefinition) return false;
            string ns = t.Namespace ?? string.Empty;
            if (ns == "System" || ns.StartsWith("System.")) return false;
            return t.IsSerializable || (t.IsValueType && ns.StartsWith("UnityEngine"));
        }

        // A plain (non-Object, non-collection) value that Unity stores by value with its own fields.
        public static bool IsComposite(Type t) =>
            !t.IsPrimitive && t != typeof(string) && !t.IsEnum && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t);

        public static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Deep copy of a serialized value; Object references go through remap (Unity's fix-up of references inside a copied hierarchy).
        public static object Clone(object value, Type type, Func<Object, Object> remap, int depth = 0)
        {
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return value;
            if (depth > 10) return null;
            if (t.IsArray)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Clone(src.GetValue(i), t.GetElementType(), remap, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                foreach (var item in src) dst.Add(Clone(item, e, remap, depth + 1));
                return dst;
            }
            if (t.IsValueType && (t.Namespace ?? string.Empty).StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly) return value;
            object copy = New(t);
            CopyFields(value, copy, remap, depth + 1);
            return copy;
        }

        // As Unity's serializer leaves them: no null strings, lists or arrays (empty instead), no null [Serializable] class values.
        public static void Normalize(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) f.SetValue(target, string.Empty);
                    else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (IsComposite(t) && !t.IsValueType && depth < 7)
                    {
                        object created = New(t);
                        Normalize(created, depth + 1);
                        f.SetValue(target, created);
                    }
                }
                else if (IsComposite(t) && !(t.IsValueType && (t.Namespace ?? string.Empty).StartsWith("UnityEngine")))
                {
                    Normalize(v, depth + 1);
                    if (t.IsValueType) f.SetValue(target, v);
                }
            }
        }

        public static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, Clone(f.GetValue(src), f.FieldType, remap, depth));
        }
    }

    // Object.Instantiate: copies a hierarchy (or a ScriptableObject, or a plain asset).
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo != null)
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject copy = CopyTree(srcGo, map, pairs, false);
                copy.name = srcGo.name + "(Clone)";
                Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out Object m) ? m : o;
                foreach (var p in pairs) CopyComponent(p.Key, p.Value, remap);

                Transform src = srcGo.transform, t = copy.transform;
                if (position.HasValue)
                {
                    if (parent != null) World.Reparent(t, parent);
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent != null)
                {
                    World.Reparent(t, parent);
                    if (worldStays)
                    {
                        t.position = src.position;
                        t.rotation = src.rotation;
                    }
                }
                else if (src.m_Parent != null)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                }
                World.AwakenTree(copy);
                return original is Component ? map[original] : copy;
            }
            if (original is ScriptableObject so)
            {
                var clone = ScriptableObject.CreateInstance(so.GetType(), c => Serial.CopyFields(so, c, o => o));
                clone.name = so.name + "(Clone)";
                return clone;
            }
            Object plain = original.CloneObject();
            plain.name = original.name + "(Clone)";
            return plain;
        }

        // Builds the copy of `src` and its children (no messages yet); map gets original -> copy for every object and component.
        internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool asset)
        {
            var go = new GameObject(src.name, asset, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            src.m_Transform.CopyTo(go.m_Transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = World.CreateComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject childCopy = CopyTree(child.m_GameObject, map, pairs, asset);
                World.Reparent(childCopy.m_Transform, go.m_Transform);
            }
            return go;
        }

        internal static void CopyComponent(Component src, Component dst, Func<Object, Object> remap)
        {
            Serial.CopyFields(src, dst, remap);
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }
    }
}
