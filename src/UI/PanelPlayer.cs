/*
 * Shows one UI item per player resource under resourcesRoot and reuses items between refreshes.
 * Start loads the resource data and shows the default filter, and a SetPage message for the Base
 * or Main page applies that filter again. Each refresh hides every existing item, then creates or
 * reinitialises and activates those named in the filter, passing each one its position in the
 * filter.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelPlayer : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Points to the most recently awakened panel, since each Awake overwrites it.
        /// </summary>
        public static PanelPlayer Instance { get; set; }

        [SerializeField]
        Transform resourcesRoot;

        DataResources dataResources;
        /// <summary>
        /// Keyed by resource ReferenceId. An item stays here once created and is only hidden when a
        /// filter leaves it out.
        /// </summary>
        Dictionary <string, IUIItem> resourceItems = new Dictionary<string, IUIItem>();

        public virtual string Description
        {
            get { return "[PanelPlayer] " + name; }
            set { name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            // This relies on Start having loaded dataResources, even though the subscription is
            // made in Awake.
            switch (message)
            {
                case Message.SetPage:
                    {
                        switch (parameters.Get<Page>(0))
                        {
                            case Page.Base:
                            case Page.Main:
                                Set(dataResources.Reference.DefaultFilter);
                                break;

                            default:
                                break;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region BaseInterface

        #endregion

        #region UnityEvents

        private void Awake()
        {
            Instance = this;

            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void Start()
        {
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            Set(dataResources.Reference.DefaultFilter);

            transform.SetAsLastSibling();
        }

        public void Set(List<string> filter)
        {
            Init(dataResources, filter);
        }

        private void Init(DataResources resources, List<string> filter = null)
        {
            // A null filter stands for every resource whose reference is marked visible, in the
            // order of resources.Items.
            if (filter == null)
            { 
                filter = new List<string>();
                foreach (var datum in resources.Items)
                {
                    var item = (DataResource)datum;
                    if (item.Reference.IsVisible)
                    { 
                        filter.Add(datum.ReferenceId);
                    }
                }
            }

            // Hiding everything first keeps items that are missing from the new filter hidden.
            foreach (var pair in resourceItems)
            {
                ((UIBase)pair.Value).gameObject.SetActive(false);
            }

            // Ids with no resource or no reference are skipped, but each item receives its
            // position in the whole filter. In the filter [a, b, c] with b missing, c gets index
            // 2. A repeated id gets the first position both times, because IndexOf returns the
            // first match.
            foreach (string key in filter)
            {
                DataResource dataResource = resources.GetItem<DataResource>(key);
                if (dataResource == null)
                    continue;
                if (dataResource.Reference == null)
                    continue;

                IUIItem item = null;
                if (resourceItems.TryGetValue(dataResource.ReferenceId, out item))
                {
                    item.Initialize(dataResource, filter.IndexOf(dataResource.ReferenceId));
                }
                else
                {
                    item = dataResource.Reference.ItemType.Create(resourcesRoot, dataResource, filter.IndexOf(dataResource.ReferenceId));

                    resourceItems[dataResource.ReferenceId] = item;
                }


                ((UIBase)item).gameObject.SetActive(true);
            }
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        #endregion
    }
}
