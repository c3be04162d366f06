using System;
using System.IO;
using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Where the views live (every game's builder and views keep to it):
    /// - Resources/UI/&lt;Game&gt;/Parts/&lt;Set&gt;/: the game's own window views. &lt;Game&gt; is the name the
    ///   game's builder passes to CommonScene.Build (MergeGames, Crowd, Hero, Shooter, Craft, Panzers,
    ///   SniperDuel; Common for the plain common scene), &lt;Set&gt; is Loading, Base, Battle or Common,
    ///   as UIMain's pathTo* fields name them. UIMain creates a set under itself (Instantiator) at its
    ///   start (Loading), then per page (PageChanging mode, the default here: Base also makes Common
    ///   once) or per loaded level (SceneLoading mode; a builder sets UIMain's "mode" for it).
    ///   A set's windows are made after the SetPage that brought them, so they keep hideOnStart off.
    /// - Resources/UI/Common/*.prefab.json: the shared windows (consent, rate-us, settings,
    ///   warnings, pop-ups), made here under UIMain for every game as the scene holds them.
    /// - Resources/UI/Items/ItemType/&lt;UIItemType&gt;.prefab.json: the items ItemsFactory builds;
    ///   game helpers add their own there, by distinct file names.
    /// The canvas root is the object "UIMain"; the services of this part are on "Services", the
    /// music on "Music", which outlives a level load so that the battle page's track plays.
    /// </summary>
    public static partial class CommonScene
    {
        static partial void AddUI(GameObject services, string game, int trailEffect)
        {
            services.AddComponent<TweenAnimation>();
            services.AddComponent<Localization>();
            services.AddComponent<Sounds>();
            services.AddComponent<Options>();
            // The merge game's music follows its speed boost; the others play by page.
            Prefabs.Build(game == "MergeGames" ? MusicBase : Music);
            if (game == "Common")
            {
                // The resource bar's filter, an inspector field of the resources table.
                Prefabs.Fill(services.GetComponent<ReferencesContainerBase>(), "{\"resources\": {\"defaultFilter\": [\"resources.gold\", \"resources.gems\"]}}");
            }
            GameObject ui = Prefabs.Build(UIMain.Replace("<game>", game).Replace("<trail>", trailEffect.ToString()));
            string shared = Path.Combine(AppContext.BaseDirectory, "Resources", "UI", "Common");
            string[] files = Directory.GetFiles(shared, "*.prefab.json");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file).Replace(".prefab.json", "");
                Prefabs.Spawn("UI/Common/" + name, ui.transform).name = name;
            }
        }

        private const string UIMain = @"{""name"": ""UIMain"", ""components"": [{""type"": ""RectTransform""}, {""type"": ""Canvas""}, {""type"": ""CanvasScaler""},
            {""type"": ""UIMain"", ""fields"": {""mode"": ""PageChanging"", ""canvas"": "":Canvas"", ""canvasScaler"": "":CanvasScaler"", ""root"": ""."", ""trailEffect"": <trail>,
            ""pathToLoading"": ""UI/<game>/Parts/Loading"", ""pathToBase"": ""UI/<game>/Parts/Base"", ""pathToBattle"": ""UI/<game>/Parts/Battle"", ""pathToCommon"": ""UI/<game>/Parts/Common""}}]}";

        // Sound ids name the clips that the Sounds service hands out.
        private const string Music = @"{""name"": ""Music"", ""components"": [{""type"": ""MusicControllerSetPage"", ""fields"": {
            ""settings"": [{""placement"": ""menu"", ""sounds"": [1], ""source"": ""Menu""}, {""placement"": ""battle"", ""sounds"": [2, 3], ""source"": ""Battle""}],
            ""settingsPages"": [{""page"": ""Base"", ""music"": ""menu""}, {""page"": ""Battle"", ""music"": ""battle""}]}}, {""type"": ""DontDestroyScript""}],
            ""children"": [{""name"": ""Menu"", ""components"": [{""type"": ""AudioSource""}]}, {""name"": ""Battle"", ""components"": [{""type"": ""AudioSource""}]}]}";

        private const string MusicBase = @"{""name"": ""Music"", ""components"": [{""type"": ""MusicControllerBase"", ""fields"": {
            ""settings"": [{""placement"": ""slow"", ""sounds"": [1], ""source"": ""Slow""}, {""placement"": ""fast"", ""sounds"": [2], ""source"": ""Fast""}]}}],
            ""children"": [{""name"": ""Slow"", ""components"": [{""type"": ""AudioSource""}]}, {""name"": ""Fast"", ""components"": [{""type"": ""AudioSource""}]}]}";
    }
}
