/*
 * A live top-three table of crowd players, with an extra row for the local player when outside the
 * top three. Connected adds each player to the list and subscribes UpdateTop to its
 * OnChangeCollection, so any player's collection change re-sorts the list and refreshes the rows.
 * While fewer than three top rows exist, UpdateTop rebuilds them. Otherwise it reassigns the
 * existing rows to the new leaders.
 */
using CyreLor.HERO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelPlayersCrowd : UIBase, ISubscriber
    {
        [SerializeField]
        private RectTransform topMembersPlacer;
        [SerializeField]
        private RectTransform ownNonTopMemberPlacer;

        /// <summary>
        /// Top rows are keyed by the Team of the player each row was first created for. Later
        /// reassignments keep those original keys.
        /// </summary>
        private Dictionary<int, ItemTopPlayer> topItems;

        private List<PlayerCrowd> players;

        private ItemTopPlayer ownMemberItem;

        public string Description { get { return "PanelPlayersCrowd"; } set { name = value; } }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Connected:
                    var player = parameters.Get<PlayerCrowd>(0);
                    if(players == default)
                    {
                        players = new List<PlayerCrowd>();
                    }
                    player.OnChangeCollection += UpdateTop;
                    players.Add(player);
                    break;
            }
        }

        private void UpdateTop()
        {

            // Living players come first, ordered by Count descending, and dead players go last
            // with no order among them. For example, alive with 5, dead, and alive with 8 sort to
            // 8, 5, dead.
            players.Sort((one, two) => {
                if (one.IsDead)
                {
                    if (two.IsDead) return 0;
                    else return 1;
                }
                else
                {
                    if (two.IsDead) return -1;
                    else return two.Count.CompareTo(one.Count);
                }
            });

            // Until three rows exist, all rows are destroyed and recreated for the first
            // min(players, 3) entries. For example, two players give rows for places 1 and 2.
            if (topItems == default || topItems.Count < 3)
            {
                if (topItems == default)
                    topItems = new Dictionary<int, ItemTopPlayer>();
                else
                {
                    foreach (var pair in topItems)
                        pair.Value.DestroySelf();
                    topItems.Clear();
                }


                for (int i = 0, countPlayers = players.Count < 3 ? players.Count : 3; i < countPlayers; i++)
                {
                    topItems.Add(players[i].Team, ExtensionMethods.Create<ItemTopPlayer>(UIItemType.ItemBattleTopRating, topMembersPlacer, players[i], i + 1));
                }
            }
            else
            {
                int place = 0;
                // With three rows, the rows are pointed at players[0], [1] and [2] in the
                // dictionary's enumeration order instead of being recreated.
                foreach (var pair in topItems)
                {
                    pair.Value.UpdateData(players[place]);
                    place++;
                    if (place == 3) break;
                }
            }

            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].Controller.IsMine)
                {
                    // A local player at index 3 or beyond gets a separate row in
                    // ownNonTopMemberPlacer, created once and then reused. Inside the top three,
                    // that row is hidden instead.
                    if (i >= 3)
                    {
                        if (ownMemberItem == default)
                            ownMemberItem = ExtensionMethods.Create<ItemTopPlayer>(UIItemType.ItemBattleTopRating, ownNonTopMemberPlacer, players[i], i + 1);
                        else
                        {
                            if (ownMemberItem.gameObject.activeSelf == false)
                                ownMemberItem.gameObject.SetActive(true);
                            ownMemberItem.UpdateData(players[i]);
                        }
                    }
                    else
                    {
                        if (ownMemberItem != default && ownMemberItem.gameObject.activeSelf == true)
                            ownMemberItem.gameObject.SetActive(false);
                    }
                }
            }
            
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            // Makes sure the panel is active once it has subscribed.
            gameObject.SetActive(true);
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
