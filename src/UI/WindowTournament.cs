/*
 * Shows a tournament leaderboard. The tournament data is fetched on the first show and kept for
 * later shows, and it decides which tab is visible: the entry tab until the player has entered,
 * and the ranking tab after that. The enter button plays a tween, and its callback enters the
 * tournament and refreshes the view. A refresh rebuilds every row when the member count changes
 * and otherwise updates the existing rows. The player's own row is made twice: once in the list,
 * and once in a pinned placer that CheckOurItem shows only while the list row is outside the tab's
 * vertical span.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowTournament : Window
    {
        [SerializeField]
        private string topId = "tops.earnings";

        [SerializeField]
        private RectTransform root;
        [SerializeField]
        private RectTransform ourTopItemPlacer;
        [SerializeField]
        private RectTransform enterTab;
        [SerializeField]
        private RectTransform topTab;
        [SerializeField]
        private RectTransform captionPlacer;
        [SerializeField]
        private Button buttonEnter;

        /// <summary>
        /// Fetched in AfterShow, so UpdateInfo, CheckOurItem and Enter all expect AfterShow to have
        /// run first.
        /// </summary>
        private DataTop dataTop;
        private List<ItemTop> items;
        /// <summary>
        /// Pinned copy of the player's row, created in ourTopItemPlacer next to the list row below.
        /// </summary>
        private ItemTop itemOurTop;
        /// <summary>
        /// The player's row inside the scrolling list, and the only row CheckOurItem measures.
        /// </summary>
        private ItemTop itemOurTopInTab;

        protected override void Awake()
        {
            base.Awake();

            buttonEnter.onClick.AddListener(OnEnterClick);

        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            if(dataTop == null)
            {
                dataTop = GetData<DataTop>(ReferenceType.Tops, topId);
            }

            UpdateInfo();
        }

        public void CheckOurItem()
        {
            if (itemOurTopInTab != null)
            {
                var corners = new Vector3[4];
                itemOurTopInTab.gameObject.GetComponent<RectTransform>().GetWorldCorners(corners);

                var tabCoreners = new Vector3[4];
                topTab.GetWorldCorners(tabCoreners);

                // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so
                // index 0 gives a bottom edge and index 2 a top edge, and this tests vertical
                // overlap only. Example: a tab spanning y 0..500 and a row at 520..580 give 0 <=
                // 580 true but 500 >= 520 false, so the row counts as hidden and the pinned copy
                // shows if the player has entered.
                var isVisible = tabCoreners[0].y <= corners[2].y && tabCoreners[2].y >= corners[0].y;
                ourTopItemPlacer.gameObject.SetActive(dataTop.Entered && !isVisible);
            }
            else
            {
                ourTopItemPlacer.gameObject.SetActive(false);
            }
        }

        private void OnEnterClick()
        {
            // Enter runs as the tween's callback rather than straight from the click.
            transform.TweenScale(Enter, TweenMode.PingPong, 1);
        }

        private void Enter()
        {
            dataTop.Enter();
            UpdateInfo();
        }

        private void UpdateInfo()
        {
            enterTab.gameObject.SetActive(!dataTop.Entered);
            topTab.gameObject.SetActive(dataTop.Entered);

            captionPlacer.gameObject.SetActive(dataTop.Entered);

            // This check runs before the rebuild below, so it measures the row from the previous
            // build, or hides the pinned placer when no such row exists yet.
            CheckOurItem();

            if (dataTop.Entered)
            {
                if (items == null)
                {
                    items = new List<ItemTop>();
                }
                
                // A full rebuild happens only when the member count changes; with the same count,
                // each existing row refreshes itself in the else branch.
                if (items.Count != dataTop.Members.Items.Count)
                {
                    foreach (ItemTop item in items)
                    {
                        item.DestroySelf();
                    }
                    items.Clear();

                    // Both player row references are destroyed and set to null, so a new list
                    // without the player keeps no old pinned row.
                    if (itemOurTop != null)
                    {
                        itemOurTop.DestroySelf();
                        itemOurTop = null;
                    }

                    if (itemOurTopInTab != null)
                    {
                        itemOurTopInTab.DestroySelf();
                        itemOurTopInTab = null;
                    }


                    foreach (DataMember member in dataTop.Members.Items)
                    {
                        if (!member.IsMe)
                        {
                            items.Add(root.Create<ItemTop>(UIItemType.ItemTop, member));
                        }
                        else
                        {
                            var item = root.Create<ItemTop>(UIItemType.ItemTopOur, member);
                            itemOurTopInTab = item;
                            items.Add(item);
                            itemOurTop = ourTopItemPlacer.Create<ItemTop>(UIItemType.ItemTopOur, member);
                        }
                    }
                }
                else
                {
                    foreach (ItemTop item in items)
                    {
                        item.UpdateInfo();
                    }
                }
            }
        }
    }
}
