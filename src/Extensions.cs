using System.Collections.Generic;
using CyreLor.UI;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The ExtensionsBase lookups for any object, so a class can write this.GetData, this.Instance
    /// and the like as if they were its own members; UI item creation under a parent; and list
    /// conversions between reference types.
    /// </summary>
    public static class Extensions
    {
        public static T Instance<T>(this object owner, StaticType staticType) where T : IStatic
        {
            return ExtensionsBase.Instance<T>(staticType);
        }

        public static bool Exists(this object owner, StaticType staticType)
        {
            return ExtensionsBase.Exists(staticType);
        }

        public static void Reaction(this object owner, StaticType staticType, Message message, params object[] parameters)
        {
            ExtensionsBase.Reaction(staticType, message, parameters);
        }

        public static T GetData<T>(this object owner, ReferenceType type, string id) where T : Data
        {
            return ExtensionsBase.GetData<T>(type, id);
        }

        public static T GetDatas<T>(this object owner, ReferenceType type) where T : DataCollection
        {
            return ExtensionsBase.GetDatas<T>(type);
        }

        public static T GetRefs<T>(this object owner, ReferenceType type) where T : ReferenceCollection
        {
            return ExtensionsBase.GetRefs<T>(type);
        }

        public static IUIItem Create(this Transform root, UIItemType type, params object[] parameters)
        {
            return ItemsFactory.Instance.Create(type, root, parameters);
        }

        public static T Create<T>(this Transform root, UIItemType type, params object[] parameters) where T : IUIItem
        {
            return ItemsFactory.Instance.Create<T>(type, root, parameters);
        }

        /// <summary>
        /// Casts every element to T, e.g. a List&lt;ReferencePrice&gt; to a List&lt;IReference&gt;;
        /// a null list gives an empty one.
        /// </summary>
        public static List<T> Convert<T>(this IEnumerable<object> references)
        {
            List<T> items = new List<T>();
            if (references != null)
            {
                foreach (var item in references)
                {
                    items.Add((T)item);
                }
            }

            return items;
        }

        /// <summary>
        /// Casts every element of a TSource list to TResult; a null list gives an empty one.
        /// </summary>
        public static List<TResult> Convert<TResult, TSource>(this List<TSource> references)
        {
            List<TResult> items = new List<TResult>();
            if (references != null)
            {
                foreach (var item in references)
                {
                    items.Add((TResult)(object)item);
                }
            }

            return items;
        }
    }
}
