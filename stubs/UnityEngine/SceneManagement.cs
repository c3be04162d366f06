// Stand-in for UnityEngine.SceneManagement: the active scene's name, loads by name or index (the next frame), sceneLoaded (for the first scene too);
// a scene of a loaded asset bundle is built from the prefab file Resources/Scenes/<name>, any other loaded scene is empty.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
        public string path => "Assets/Scenes/" + m_Name + ".unity";
    }

    public static class SceneManager
    {
        // Null until the first frame: the first scene is build scene 0.
        internal static string s_Active;
        private static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();

        // Scene names in build order (LoadScene by index), the first scene first; a game's builder may set them.
        public static string[] BuildScenes = { "Main" };

        // The scenes of the asset bundles loaded so far, by name (AssetBundle.LoadFromFile adds them).
        internal static readonly HashSet<string> s_Bundled = new HashSet<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            s_Active = null;
            s_Pending.Clear();
            s_PendingOps.Clear();
            s_Bundled.Clear();
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => new Scene { m_Name = s_Active ?? BuildScenes[0] };

        private static string NameOf(string sceneNameOrPath) => Path.GetFileNameWithoutExtension(sceneNameOrPath);
        private static string NameOf(int index)
        {
            if (index < 0 || index >= BuildScenes.Length) throw new ArgumentException("Scene index " + index + " is not in the build settings.");
            return BuildScenes[index];
        }

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(NameOf(sceneName), mode));
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            var op = new AsyncOperation();
            s_PendingOps.Add(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        internal static void AddBundled(string[] scenePaths)
        {
            foreach (var path in scenePaths) s_Bundled.Add(NameOf(path));
        }

        // Called by the frame loop: destroys the old scene's objects (not DontDestroyOnLoad), builds the new one, fires sceneLoaded.
        // The first frame fires it for the first scene, whose objects are awake and not yet started, as the engine does.
        internal static void ProcessPending()
        {
            if (s_Active == null)
            {
                s_Active = BuildScenes[0];
                sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            }
            if (s_Pending.Count == 0) return;
            var loads = s_Pending.ToArray();
            var ops = s_PendingOps.ToArray();
            s_Pending.Clear();
            s_PendingOps.Clear();
            foreach (var load in loads)
            {
                Scene loaded = new Scene { m_Name = load.Key };
                if (load.Value == LoadSceneMode.Single)
                {
                    World.UnloadScene();
                    s_Active = load.Key;
                }
                if (s_Bundled.Contains(load.Key))
                {
                    try { Prefabs.Build(Resources.Load<TextAsset>("Scenes/" + load.Key).text); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                sceneLoaded?.Invoke(loaded, load.Value);
            }
            foreach (var op in ops) op.Complete();
        }
    }
}
