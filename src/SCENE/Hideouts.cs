/*
 * Holds the hideout prefabs for the current map and instantiates them for spawners. On Awake it
 * stores itself in StaticContainer and sorts the hideouts by size, keeping only those whose theme
 * fits the current map, so SceneManager must already expose CurrentMap by then. Spawners register
 * into numbered groups that can veto a spawn. Instantiate picks a random hideout of a random size
 * allowed by the spawner. The class also acts as an event source with its own subscriber list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.SCENE
{
    public class Hideouts : ResourcesContainer, IHideouts
    {
        [SerializeField]
        protected Hideout[] hideouts = null;
        [SerializeField]
        protected List<HideoutsGroup> groups = null;

        List<ISubscriber> subscribers = new List<ISubscriber>();

        List<MapTheme> themes = null;
        /// <summary>
        /// Filled in Init; only sizes with at least one matching hideout get a key.
        /// </summary>
        Dictionary<HideoutSize, List<Hideout>> sortedHideouts = null;

        #region IEntity
        public string Description
        {
            get { return "[Hideouts] " + name; }
            set { name = value; }
        }
        #endregion

        #region IEvent
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Adding the same subscriber twice is ignored.
            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            // Iterates by index over the live list, so subscribers added during dispatch are also
            // reached.
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        public virtual void Reaction(Message message, params object[] parameters) { }
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.Hideouts; } }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #endregion

        protected override IResource[] GetResources()
        {
            return hideouts;
        }

        #region Mono
        void Awake()
        {
            SaveInstance();
            Init();
        }

        void OnDestroy()
        {
            DeleteInstance();
        }

        void Init()
        {
            sortedHideouts = new Dictionary<HideoutSize, List<Hideout>>();
            themes = StaticType.SceneManager.Instance<ISceneManager>().CurrentMap.Themes;

            for (int i = 0; i < hideouts.Length; i++)
            {
                var hideout = hideouts[i];
                // Hideouts with theme None fit every map; the others need the current map to list
                // their theme.
                if (!themes.Contains(hideout.theme) && hideout.theme != MapTheme.None) continue;
                
                List<Hideout> list = null;
                if(!sortedHideouts.TryGetValue(hideout.size, out list))
                {
                    list = new List<Hideout>();
                    sortedHideouts.Add(hideout.size, list);
                }
                list.Add(hideout);
            }
        }
        #endregion

        #region IHideouts
        public void AddSpawnerToGroup(IHideoutSpawner spawner)
        {
            if (spawner.Group == -1)
            {
                return;
            }
            
            if (groups == null)
            {
                groups = new List<HideoutsGroup>();
            }
            // Grows the list with empty groups up to the spawner's index: a spawner in group 3
            // with one group present adds three, giving four.
            while (groups.Count <= spawner.Group)
            {
                groups.Add(new HideoutsGroup());
            }
            groups[spawner.Group].AddSpawner(spawner);
        }

        public GameObject Instantiate(IHideoutSpawner spawner)
        {
            // Spawners without a group (-1) are never checked against CanSpawn.
            if(spawner.Group >= 0 && !groups[spawner.Group].CanSpawn)
            {
                return null;
            }
            
            List<Hideout> list = null;
            // The size is drawn from the spawner's list; if no hideout of that size fits this map,
            // nothing spawns and null is returned.
            if (!sortedHideouts.TryGetValue(spawner.RandomSize, out list))
            {
                return null;
            }
            int id = list.RandomElement().id;
            // Calls the Instantiate overload that takes an id, passing the chosen hideout's id and
            // a null last argument; HideoutSpawner parents the result afterwards.
            return Instantiate(id, spawner.Position, spawner.Rotation, null);
        }
        #endregion

        private void OnDrawGizmos()
        {
            if (groups == null) return;
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].Draw();
            }
        }
    }
}
