/*
 * A battle feed panel that listens to the UI hub for battle message requests and shows each one as
 * a new item at the top. Every new item pushes the older ones down one place, and the oldest item
 * beyond maxItems is destroyed. Each item also removes itself after lifeTime seconds unless it was
 * already dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelBattleChat : UIBase, ISubscriber
    {
        [SerializeField] private Transform root;

        List<IUIItem> items;
        /// <summary>
        /// Items kept on screen at once; with the default of 4, a fifth item evicts the oldest.
        /// </summary>
        [SerializeField] private int maxItems = 4;
        [SerializeField] private float lifeTime = 6;

        #region ISubscriber
        public string Description { get { return $"[CapturingPanel] {name}"; } set { name = value; } }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // Reads four strings (performer, victim, action, sprite path), the first int as
                // the team and the first bool as the headshot flag.
                case Message.BattleMessageRequest:
                    string performer =  parameters.Get<string>(0);
                    string victim = parameters.Get<string>(1);
                    string action = parameters.Get<string>(2);
                    string sprite = parameters.Get<string>(3);
                    int team = parameters.Get<int>(0);
                    bool headshot = parameters.Get<bool>(0);
                    Debug.LogFormat("Add message: {0}; {1}", performer, action);
                    AddNewItem(performer, victim, action, team, headshot, sprite);
                    break;
            }
        }
        #endregion
        #region MonoBehaviour
        void Start()
        {
            // Without a root, items are created under the panel itself.
            if (root == null)
            {
                root = transform;
            }

            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        #endregion

        #region Local
        void AddNewItem(string performer, string victim, string action, int team, bool headshot, string sprite)
        {
            if (items == null)
            {
                items = new List<IUIItem>();
            }
            AddNewItem(
                ExtensionMethods.Create(UIItemType.ItemBattleChat, root, 
                            performer, victim, action, team, ResourcesLoader.Load<Sprite>(sprite), headshot)
            );

        }

        /// <summary>
        /// Trace with maxItems 4 and four items shown: they move to places 1 to 4 and the new one
        /// goes in at 0. The list then holds five, so the item at place 4 is destroyed and removed.
        /// </summary>
        void AddNewItem(IUIItem item)
        {
            Debug.Log(name+" AddNewItem! ", this);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Move(i + 1);
            }

            items.Insert(0, item);
            if (items.Count > maxItems)
            {
                items[items.Count - 1].DestroySelf();
                items.RemoveAt(items.Count - 1);
            }
            StartCoroutine(LifeTime(lifeTime, item));
        }

        IEnumerator LifeTime(float t, IUIItem ibc)
        {
            yield return new WaitForSeconds(t);

            // Skips items already evicted by the count limit, so no item is destroyed twice.
            if (ibc == null || !items.Contains(ibc)) yield break;

            items.Remove(ibc);
            ibc.DestroySelf();
        }
        #endregion
    }
}
