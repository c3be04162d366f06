/*
 * Caches objects loaded from Resources by path, so repeated requests for a path return the same
 * object without loading it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ResourcesLoader : StaticBehaviour, IResourcesLoader
    {
        private Dictionary<string, UnityEngine.Object> dictionary = new Dictionary<string, UnityEngine.Object>();

        public override StaticType StaticType => StaticType.ResourcesLoader;

        public T Load<T>(string resourcePath) where T : UnityEngine.Object
        {
            UnityEngine.Object obj = null;
            if (dictionary.TryGetValue(resourcePath, out obj))
                return (T)obj;
            obj = Resources.Load<T>(resourcePath);
            // Only found objects are cached; a missing path returns null and is looked up in
            // Resources again on every request.
            if (obj != null)
            {
                dictionary[resourcePath] = obj;
                return (T)obj;
            }
            return null;
        }
    }
}
