using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The services that every game's first scene holds, as the scene would: one object each,
    /// with the project's own components. Each game's builder calls Build first.
    /// </summary>
    public static class CommonScene
    {
        public static GameObject Build()
        {
            StaticContainerReset();
            GameObject services = new GameObject("Services");
            services.AddComponent<EventsQueue>();
            services.AddComponent<Coroutines>();
            services.AddComponent<CursorController>();
            services.AddComponent<GameStateHandler>();
            services.AddComponent<GameOrderLogic>();
            services.AddComponent<GameManager>();
            return services;
        }

        /// <summary>
        /// The registry is static and outlives a scene; a new run starts with it empty.
        /// </summary>
        private static void StaticContainerReset()
        {
            foreach (StaticType type in System.Enum.GetValues(typeof(StaticType)))
            {
                StaticContainer.Set(type, null);
            }
        }
    }
}
