/*
 * A scoreboard row for one network player. Initialize takes a place index and an INetPlayer and
 * fills in the nickname. Ping, rank, frags, deaths and respawns are all set to zero, and the row
 * moves down by place times its height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemTeamPlayer : UIBase, IUIItem
    {
        [SerializeField] private int id;
        [SerializeField] private Text ping;
        [SerializeField] private Text login;
        [SerializeField] private Text frags;
        [SerializeField] private Text deaths;
        [SerializeField] private Text respawns;
        [SerializeField] private Image rank;
        [SerializeField] private Image higlighterBlue;
        [SerializeField] private Image higlighterRed;

        #region IUIItem
        public int ID { get => id; set => id = value; }

        public UIItemType ItemType
        {
            get => UIItemType.ItemTeamPlayer;
        }

        public void Initialize(params object[] parameters)
        {
            Init(
                parameters.Get<int>(0),
                parameters.Get<INetPlayer>(0)
            );
        }

        public void Move(int index)
        {
            Vector3 v = Vector3.zero;
            v.y = -index * Height;
            rectTransform.anchoredPosition = v;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int place, INetPlayer player)
        {
            Init(place, 0, player.NickName, 0, 0, 0, player.IsMine, 0);
        }

        /// <summary>
        /// The rank sprite comes from the rank system for the given rank, so with the INetPlayer
        /// path rank 0 must resolve there.
        /// </summary>
        void Init(int place, float ping, string login, int rank, int frags, int deaths, bool local, int respawns)
        {
            this.ping.text = ping.ToString();
            this.login.text = login;
            this.rank.sprite = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).GetRank(rank).IconSprite;  
            this.frags.text = frags.ToString();
            this.deaths.text = deaths.ToString();
            this.respawns.text = respawns.ToString();
            // For the local player, the highlight follows the master's team: team 0 turns on blue
            // and any other team turns on red. With no master present, neither is turned on, and
            // neither is ever turned off here.
            if (local)
            {
                if(ExtensionsBase.Exists(StaticType.Master))
                {
                    if (ExtensionsBase.Instance<IMaster>(StaticType.Master).Team == 0)
                    {
                        higlighterBlue.gameObject.SetActive(true);
                    }
                    else
                    {
                        higlighterRed.gameObject.SetActive(true);
                    }
                }
            }

            Move(place);
        }
        #endregion
    }
}
