/*
 * Spawns random models from an asset bundle onto marker objects in the scene. It subscribes to the
 * UI, the units container and the scene manager. The first SetPage message for Page.Base loads
 * every GameObject of the configured bundle type into Container, and each message in spawnMessages
 * schedules a spawn pass. A pass walks the active children of the object named spawnsParentName
 * and places a random model at each with the configured probability, letting subclasses prepare
 * each copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameObjectsLoader : MonoBehaviour, ISubscriber
    {
        [SerializeField] private AssetBundleType assetBundleType;
        [SerializeField] private string spawnsParentName = string.Empty;
        /// <summary>
        /// Chance per spawn point of receiving a model on each pass; 0.5 gives every point roughly
        /// even odds.
        /// </summary>
        [SerializeField] private float probability = .5f;
        [SerializeField] private List<Message> spawnMessages = new List<Message>() {
            Message.LevelLoaded,
            Message.HeroChase
        };

        private List<GameObject> container;
        private List<GameObject> spawners;
        /// <summary>
        /// Set on the first Base page so that later Base pages do not reload the bundle.
        /// </summary>
        private bool loaded;

        public virtual string Description { get => "[GameObjectsLoader] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (spawnMessages.Contains(message))
                StartCoroutine(SpawnRoutine());
            if (message == Message.SetPage)
            {
                var page = parameters.Get<Page>(0);
                if (page != Page.Base)
                    return;
                if (loaded)
                    return;
                loaded = true;
                Load();
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.UnitsContainer, this);
            ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);
        }

        protected virtual void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.UnitsContainer, this);
            ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
        }

        protected List<GameObject> Container { get => container; }

        /// <summary>
        /// Container stays null until this runs, so a spawn pass depends on a Base page having
        /// arrived earlier.
        /// </summary>
        protected virtual void Load()
        {
            container = new List<GameObject>(ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).GetAll<GameObject>(assetBundleType));
        }

        public GameObject GetRandomSpawn()
        {
            FindSpawns();
            return spawners.RandomElement();
        }

        /// <summary>
        /// The list is rebuilt on every call; if no active object has that name, GameObject.Find
        /// returns null and the list stays empty.
        /// </summary>
        protected virtual void FindSpawns()
        {
            spawners = new List<GameObject>();
            var parent = GameObject.Find(spawnsParentName);
            if (parent == null)
                return;
            foreach (Transform item in parent.transform)
            {
                if (item.gameObject.activeSelf)
                    spawners.Add(item.gameObject);
            }
        }

        protected virtual void Spawn()
        {
            FindSpawns();
            
            if (spawners.Count == 0)
                return;
            for (int i = 0; i < spawners.Count; i++)
            {
                // Float Random.Range can return either end, so with probability 1 every point
                // spawns, and with 0 only an exact 0 roll spawns.
                if (Random.Range(0f, 1f) > probability)
                    continue;
                var model = InstantiateModel(Container.RandomElement(), spawners[i].transform);
                PrepareModelToSpawn(model);
            }
        }

        public virtual void PrepareModelToSpawn(GameObject model)
        {

        }

        /// <summary>
        /// An index of -1 is refused and yields null; an index past the end is logged and replaced
        /// by 0, so a model is still made.
        /// </summary>
        protected virtual GameObject InstantiateModel(int index, Transform parent, List<GameObject> container)
        {
            if (index == -1)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}'", index);
                return null;
            }
            if (index >= container.Count)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}/{1}'", index, container.Count);
                index = 0;
            }
            return InstantiateModel(container[index], parent);
        }

        protected virtual GameObject InstantiateModel(GameObject resource, Transform parent)
        {
            // The copy takes the spawn point's position, rotation and local scale but is not
            // parented to it; resetting the name drops the "(Clone)" suffix Unity appends.
            var model = Object.Instantiate(resource, parent.position, parent.rotation);
            model.transform.localScale = parent.localScale;
            model.name = resource.name;
            Debug.LogFormat(model, "[{0}] instantiated asset", resource.ToString().FormatString("color:yellow"));
            return model;
        }

        private IEnumerator SpawnRoutine()
        {
            // Waits one frame, so the pass runs on the next frame rather than inside the message
            // dispatch.
            yield return null;
            Spawn();
        }
    }
}
