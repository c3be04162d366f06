using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Registry of the global services, one per StaticType. Setting null clears the slot; a type
    /// that was never set reads as null.
    /// </summary>
    public static class StaticContainer
    {
        private static Dictionary<StaticType, IStatic> instances = new Dictionary<StaticType, IStatic>();

        public static void Set(StaticType staticType, IStatic instance)
        {
            instances[staticType] = instance;
        }

        public static IStatic Get(StaticType staticType)
        {
            IStatic instance = null;
            instances.TryGetValue(staticType, out instance);
            return instance;
        }

        public static T Get<T>(StaticType staticType) where T : IStatic
        {
            IStatic instance = Get(staticType);
            // An instance of another kind under this type reads as absent.
            if (instance is T)
            {
                return (T)instance;
            }

            return default(T);
        }
    }
}
