/*
 * Keeps one context row under root for each connected player's team, listening to UI messages from
 * Start until OnDestroy. Connected creates an ItemContextPlayer row keyed by the player's Team.
 * Disconnected destroys and removes the row whose key equals the int passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelContextPlayers : UIBase, ISubscriber
    {
        [SerializeField]
        private Transform root;

        /// <summary>
        /// Keys are Team values, so at most one row exists per team.
        /// </summary>
        private Dictionary<int, IUIItem> items = new Dictionary<int, IUIItem>();

        public string Description { get { return "PanelContextPlayers"; } set { name = value; } }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Connected:
                    var player = parameters.Get<PlayerCrowd>(0);
                    if(player != default)
                    {
                        // If a team connects again, its old row object is destroyed and replaced.
                        IUIItem previous;
                        if (items.TryGetValue(player.Team, out previous))
                            previous.DestroySelf();
                        items[player.Team] = ExtensionMethods.Create(UIItemType.ItemContextPlayer, root, player);
                    }
                    break;
                case Message.Disconnected:
                    // This key must equal the Team used on connect. An unknown key destroys
                    // nothing and leaves the dictionary unchanged.
                    int disconnectedPlayerID = parameters.Get<int>(0);
                    IUIItem item = default;
                    if (items.TryGetValue(disconnectedPlayerID, out item))
                        item.DestroySelf();
                    items.Remove(disconnectedPlayerID);
                    break;
            }
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
