/*
 * A screen marker that follows one player: Initialize binds it to a PlayerCrowd, shows nick,
 * color, rank icon and a count kept current through the player's OnChange event, and OnDestroy
 * removes that handler. Each frame Update projects the player's root into the parent rect; outside
 * the margins the marker is clamped to the edge, the nick is hidden and the rotator turns toward
 * the real position. Initialize must run before the first Update, since root and rect are set
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ItemContextPlayer : UIBase, IUIItem
    {
        [SerializeField]
        private TextMeshProUGUI nick, count;
        [SerializeField]
        private Image pointsBG;
        [SerializeField]
        private Image directionalArrow;
        [SerializeField]
        private RectTransform parent;
        [SerializeField]
        private Image rankIcon;
        [SerializeField]
        private RectTransform rotator;
        /// <summary>
        /// Used as the margin on both sides and as the upper clamp limit.
        /// </summary>
        [SerializeField]
        private Vector2 offsetDown = new Vector2(128, 128);
        /// <summary>
        /// Used only as the lower clamp limit.
        /// </summary>
        [SerializeField]
        private Vector2 offsetUp = new Vector2(128, 128);

        private PlayerCrowd player;
        private Transform root;
        private bool onScreen;
        private Vector2 pos;
        private Rect rect;
        private Vector3 eulerAngles = new Vector3();
        private Vector2 center = Vector2.up;
        private Vector2 angle = Vector2.up;

        public int ID { get; set; }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemContextPlayer;
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            this.player = parameters.Get<PlayerCrowd>(0);
            this.name = player.name;
            nick.text = this.player.Nick;
            pointsBG.color = this.player.Color;
            directionalArrow.color = this.player.Color;
            UpdateCount();
            this.player.OnChange += UpdateCount;
            parent = (RectTransform)transform.parent;
            var rank = this.player.Rank;
            if (rankIcon != null)
            {
                var icon = ResourcesLoader.Load<Sprite>(rank.Icon);
                if (icon != null)
                {
                    rankIcon.sprite = icon;
                }
            }
 
            // The parent size is read once here, so Update keeps using it.
            rect = parent.rect;
            center = new Vector2(rect.width / 2, rect.height / 2);
            root = player.Root;
        }
        void OnDestroy()
        {
            if (player != null)
            {
                player.OnChange -= UpdateCount;
            }
        }
        void UpdateCount()
        {
            count.text = player.Count.ToString();
        }
        void Update()
        {
            onScreen = true;
            // The projected point is multiplied by the rect size, so 0.5 across a width of 1080
            // gives 540.
            pos = ExtensionMethods.From3DToUI(root.position, MainCamera, UI);
            pos.x = pos.x * rect.width;
            pos.y = pos.y * rect.height;
            // Keeps the unclamped point so the arrow can aim from the clamped marker toward it.
            center = pos;

            if (pos.x > rect.width - offsetDown.x || pos.x < offsetDown.x)
            {
                pos.x = Mathf.Clamp(pos.x, offsetUp.x, rect.width - offsetDown.x);
                onScreen = false;
            }

            if (pos.y > rect.height - offsetDown.y || pos.y < offsetDown.y)
            {
                pos.y = Mathf.Clamp(pos.y, offsetUp.y, rect.height - offsetDown.y);
                onScreen = false;
            }

            if (nick.gameObject.activeSelf != onScreen)
            {
                nick.gameObject.SetActive(onScreen);
            }

            if (onScreen)
            {
                eulerAngles.z = 0;
            }
            else
            {
                // Measured from straight up; a player straight to the right gives -90 degrees.
                eulerAngles.z = Vector2.SignedAngle(angle, center - pos);
            }
            rotator.localEulerAngles = eulerAngles;

            rectTransform.anchoredPosition = pos;
        }
        public void Move(int index)
        {
        }
    }
}
