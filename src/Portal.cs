/*
 * A trigger volume that loads a scene from the Scenes asset bundle when the locally owned unit
 * enters it. The scene name falls back to the GameObject's name when left empty.
 */
using UnityEngine;

namespace CyreLor
{
    public class Portal : MonoBehaviour
    {
        [SerializeField]
        string sceneName = string.Empty;

        // Use this for initialization
        void Start()
        {
            if(sceneName.IsNullOrEmpty())
            {
                sceneName = name;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            IUnitController unit = other.GetComponentInParent<IUnitController>();
            if(unit == null)
            {
                return;
            }
            Debug.LogFormat(this, "Portal '{0}': OnTriggerEnter: '{1}'", name, other.name);
            if(!unit.IsMine)
            {
                return;
            }
            StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().LoadScene(AssetBundleType.Scenes, sceneName);
            // Deactivating the portal keeps later entries from requesting the load again.
            gameObject.SetActive(false);
        }
    }
}
