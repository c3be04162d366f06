using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The services that every game's first scene holds, as the scene would: objects with the
    /// project's own components. A game's builder calls Build with its own profile and reference
    /// container classes, then adds what only its scene holds. Each part of the common scene is
    /// added by one part of this class (CommonScene.*.cs).
    /// </summary>
    public static partial class CommonScene
    {
        public static GameObject Build() => Build<ProfileCommon, ReferencesContainer, GameManager>("Common");

        /// <summary>
        /// game names the game's folder of data files and views under src/Resources. A scene with
        /// effects adds them before UIMain wakes, and gives the id of its touch trail.
        /// </summary>
        public static GameObject Build<TProfile, TReferences, TGameManager>(string game, System.Func<GameObject, int> addEffects = null)
            where TProfile : ProfileBase
            where TReferences : ReferencesContainerBase
            where TGameManager : GameManager
        {
            StaticContainerReset();
            GameObject services = new GameObject("Services");
            AddCore(services);
            services.AddComponent<TGameManager>();
            AddServices(services);
            AddData<TProfile, TReferences>(services, game);
            AddUI(services, game, addEffects == null ? -1 : addEffects(services));
            return services;
        }

        private static void AddCore(GameObject services)
        {
            services.AddComponent<EventsQueue>();
            services.AddComponent<Coroutines>();
            services.AddComponent<CursorController>();
            Prefabs.Fill(services.AddComponent<GameStateHandler>(), "{\"pageRelations\": [{\"currentPage\": \"Settings\", \"previousPage\": \"Base\"}, {\"currentPage\": \"Shop\", \"previousPage\": \"Base\"}, {\"currentPage\": \"ExitMenu\", \"previousPage\": \"Battle\", \"isBattleRelation\": true}]}");
            services.AddComponent<JsonParcer>();
            DevelopmentInfo info = new GameObject("DevelopmentInfo").AddComponent<DevelopmentInfo>();
            // The registry's overlay (version, platform) outlives a level load.
            info.gameObject.AddComponent<DontDestroyScript>();
            foreach (string text in new[] { "Version", "FPS", "CPU", "GPU", "RAM" })
            {
                GameObject child = new GameObject(text);
                child.transform.SetParent(info.transform);
                Prefabs.Set(info, "text" + text, child.AddComponent<TMPro.TextMeshProUGUI>());
            }
        }

        /// <summary>Ads, analytics, remote settings, vibration, loaders, console (CommonScene.Services.cs).</summary>
        static partial void AddServices(GameObject services);

        /// <summary>Files, the profile and the reference tables read from data files (CommonScene.Data.cs).</summary>
        static partial void AddData<TProfile, TReferences>(GameObject services, string game)
            where TProfile : ProfileBase
            where TReferences : ReferencesContainerBase;

        /// <summary>UIMain, its pages and window views, tweens, options, music (CommonScene.UI.cs).</summary>
        static partial void AddUI(GameObject services, string game, int trailEffect);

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
