// Stand-in for UnityEngine's AssetBundle (a bundle file is JSON listing its scene paths and asset names), the Android Java bridge (inert off Android), UnityEngine.Networking (no network: loads fail as offline), and Unity.Jobs/Unity.Collections.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // A bundle file: {"scenes": ["Assets/.../Map.unity"], "assets": ["assets/.../icon.png"]}. An asset loads as the
    // Resources asset at its name without the extension (art as a placeholder named after it; a .prefab is no art).
    // A scene loads (SceneManager) as the prefab file Resources/Scenes/<name>.
    public class AssetBundle : Object
    {
        [SerializeField] private string[] scenes = new string[0];
        [SerializeField] private string[] assets = new string[0];

        internal AssetBundle() { }

        // A missing file gives null and an error, as in Unity.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), bundle);
            // Its scenes can be loaded from now on.
            SceneManagement.SceneManager.AddBundled(bundle.scenes);
            return bundle;
        }
        public string[] GetAllScenePaths() => (string[])scenes.Clone();
        public T LoadAsset<T>(string name) where T : Object =>
            Array.IndexOf(assets, name) < 0 || (Resources.IsArt(typeof(T)) && name.EndsWith(".prefab")) ? null : Resources.Load<T>(Path.ChangeExtension(name, null));
        public T[] LoadAllAssets<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var asset in assets) if (LoadAsset<T>(asset) is T t) list.Add(t);
            return list.ToArray();
        }
    }

    // Java objects exist only on Android; off it, calls do nothing and return defaults.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Networking
{
    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www) => null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    // There is no network: every request finishes at once with a connection error.
    public class UnityWebRequest
    {
        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; }
        public bool isDone { get; private set; }
        public bool isNetworkError => isDone;
        public bool isHttpError => false;
        public string error => isDone ? "Cannot connect to destination host" : null;
        public float downloadProgress => isDone ? 1f : 0f;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            isDone = true;
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri);
    }
}

namespace Unity.Collections
{
    public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute { }

    // A managed array shared by copies of the struct (a job copies it and still writes the same memory).
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] m_Array;
        public NativeArray(int length, Allocator allocator) { m_Array = new T[length]; }
        public int Length => m_Array?.Length ?? 0;
        public T this[int index] { get => m_Array[index]; set => m_Array[index] = value; }
        public void Dispose() { m_Array = null; }
    }
}

namespace Unity.Jobs
{
    public interface IJobParallelFor { void Execute(int index); }
}
