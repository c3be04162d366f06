/*
 * On start, loads each listed asset bundle from StreamingAssets and loads the first scene it
 * contains; a bundle that fails to load is logged and stops the remaining ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace CyreLor
{
    public class ScenesLoader : MonoBehaviour
    {
        [SerializeField] private string[] pathToScenes;

        private void Start()
        {
            for (int i = 0; i < pathToScenes.Length; i++)
            {
                var myLoadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, pathToScenes[i]));
                if (myLoadedAssetBundle == null)
                {
                    Debug.LogErrorFormat("Failed to load AssetBundle '{0}'!", pathToScenes[i]);
                    return;
                }
                var scenes = myLoadedAssetBundle.GetAllScenePaths()[0];
                // LoadScene without a mode replaces the currently open scenes.
                SceneManager.LoadScene(scenes);
            }
        }
    }
}
