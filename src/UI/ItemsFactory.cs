/*
 * Creates UI list items from Resources prefabs. Typed requests build a path from the item kind,
 * then load and instantiate the prefab under the given parent. The factory finds the clone's
 * IUIItem component and passes the parameters to Initialize before returning it. One instance is
 * kept in a static property, which creates a new persistent object on first access if none is
 * registered.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class ItemsFactory : MonoBehaviour, IItemsFactory, IFactory
    {
        [SerializeField] private string pathToItems = "UI/Items";

        #region Static
        static ItemsFactory instance = null;
        /// <summary>
        /// Reading Instance with none registered creates a GameObject with this component, whose
        /// Awake then registers it again.
        /// </summary>
        public static ItemsFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("ItemsFactory").AddComponent<ItemsFactory>();
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            // Persists across scene loads; the newest Awake overwrites the registered instance.
            DontDestroyOnLoad(this);
            Instance = this;
        }

        void OnDestroy()
        {
            // Clears the static reference, so the next access creates a fresh factory.
            Instance = null;
        }
        #endregion

        #region IItemsFactory
        public T Create<T>(OptionElement type, Transform parent, params object[] parameters) where T : IUIItem
        {
            return (T)Create(type, parent, parameters);
        }
        public T Create<T>(UIItemType type, Transform parent, params object[] parameters) where T : IUIItem
        {
            return (T)Create(type, parent, parameters);
        }

        public IUIItem Create(UIItemType type, Transform parent, params object[] parameters)
        {
            // With the default pathToItems, ItemShop loads UI/Items/ItemType/ItemShop.
            return Create($"{pathToItems}/{"ItemType"}/{type.ToString()}", parent, parameters);
        }

        public IUIItem Create(OptionElement type, Transform parent, params object[] parameters)
        {
            // Option elements use a fixed UI/Items root rather than pathToItems.
            return Create($"UI/Items/{"OptionElement"}/{type.ToString()}", parent, parameters);
        }

        /// <summary>
        /// Returns null and logs an error when the prefab is missing or has no IUIItem component.
        /// </summary>
        public IUIItem Create(string path, Transform parent, params object[] parameters)
        {
            Object origin = Resources.Load(path);
            if (origin == null)
            {
                Debug.LogError(name + ": Path '" + path + "' is not found", this);
                return null;
            }
            // Passing false keeps the prefab's local layout under the new parent instead of its
            // world position.
            GameObject clone = Instantiate(origin, parent, false) as GameObject;
            IUIItem uiElement = clone.GetComponent<IUIItem>();
            if (uiElement == null)
            {
                Debug.LogError(name + ": Type of 'IItems' in path '" + path + "' is not found", this);
                return null;
            }
            uiElement.Initialize(parameters);

            return uiElement;
        }
        #endregion
    }
}
