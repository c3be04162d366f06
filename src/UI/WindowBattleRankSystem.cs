/*
 * Shows the battle rank level and a row of frag markers. RankUp rebuilds the row for a new level
 * and frag count, and FragUp switches on one marker. Init builds level 0 with the count from the
 * battle rank system's GetData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window battle rank system.
    /// </summary>
    public class WindowBattleRankSystem : Window
    {
        #region Editor

        [SerializeField]
        private GridLayoutGroup grid;

        [SerializeField]
        private Text level;
        #endregion

        #region Components
        /// <summary>
        /// One marker per frag slot, rebuilt on each RankUp.
        /// </summary>
        private IItemFrag[] items;
        #endregion
        #region ISubscriber
        
        /// <summary>
        /// Reaction to specified message
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.RankUp:
                    {
                        SetFrags(parameters.Get<int>(0), parameters.Get<int>(1));
                        break;
                    }
                case Message.FragUp:
                    {
                        // FragUp carries a 1-based number, so frag 3 switches on items[2].
                        SetFrag(parameters.Get<int>(0) - 1);
                        break;
                    }
            }
        }
        #endregion

        protected override void Init()
        {
            base.Init();
            SetFrags(0, ExtensionsBase.Instance<IBattleRankSystem>(StaticType.BattleRankSystem).GetData());
        }

        private void SetFrag(int frag)
        {
            // A number past the last marker is logged as an error and ignored.
            if (items.Length <= frag)
            {
                Debug.LogErrorFormat("{0} to more frags! {1}/{2}", name, items.Length, frag);
                return;
            }
            items[frag].On(true);
        }
        private void SetFrags(int lev, int frags)
        {
            level.text = string.Format("{0} {1}", "iLevel".Translate(), lev);
            // Old markers are destroyed before new ones are created, so the grid holds only the
            // current row.
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].DestroySelf();
                }
            }
            // A count of 0 leaves the grid empty.
            items = new IItemFrag[frags];
            for (int i = 0; i < frags; i++)
            {
                items[i] = UIItemType.ItemFrag.Create<IItemFrag>(grid.transform);
            }
        }
    }
}
