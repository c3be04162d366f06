// Stand-in for UnityEngine.SceneManagement: the active scene's name, loads by name or index (the next frame), sceneLoaded; scene content comes from a builder hook.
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
        internal static string s_Active = "Main";
        private static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();

        // Scene names in build order (LoadScene by index); example code sets them.
        public static string[] BuildScenes = { "Main" };

        // Builds a scene's content by name when it is loaded; example code sets it. Not set: a loaded scene is empty.
        public static Action<string> SceneBuilder;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            s_Active = "Main";
            s_Pending.Clear();
            s_PendingOps.Clear();
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => new Scene { m_Name = s_Active };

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

        // Called by the frame loop: destroys the old scene's objects (not DontDestroyOnLoad), builds the new one, fires sceneLoaded.
        internal static void ProcessPending()
        {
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
                try { SceneBuilder?.Invoke(load.Key); }
                catch (Exception e) { Debug.LogException(e); }
                sceneLoaded?.Invoke(loaded, load.Value);
            }
            foreach (var op in ops) op.Complete();
        }
    }
}
