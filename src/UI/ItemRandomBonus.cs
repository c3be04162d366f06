/*
 * Shows a random bonus as a clickable UI item. It flies in from off screen to the nearest waypoint
 * of its path, then walks back and forth along the path's waypoints. When the bonus's show time
 * runs out it flies off and destroys itself. Initialize sets up the path, the data subscription
 * and the entry tween, and Update drives the walk and the exit. A change on the bonus data also
 * destroys the item, and OnDestroy drops that subscription; a click asks the UI to open the random
 * bonus page for this bonus.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemRandomBonus : UIBase, IUIItem
    {
        #region Variables/Ref/Constants

        /// <summary>
        /// Direction of travel along the waypoint array, +1 or -1. It is also copied into the x
        /// scale so the item faces the way it walks.
        /// </summary>
        private int dir = 1;

        [SerializeField]
        private float speed = 200f;

        [SerializeField]
        private Button button;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundButtonClick = 12;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundRandomBonus;

        private Way way;
        private float time;
        private Waypoint currentWaypoint;

        private DataRandomBonus randomBonus;
        /// <summary>
        /// While true, Update does nothing; it is set during the entry and exit tweens.
        /// </summary>
        private bool ended = false;

        #endregion

        #region Properties

        public int ID
        {
            get;
            set;
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemRandomBonus;
            }
        }

        public DraggableObjectType Type { get { return DraggableObjectType.Unit; } }

        #endregion

        #region Functions
        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(object[] parameters)
        {
            way = parameters.Get<Way>(0);
            currentWaypoint = way.Waypoints[0];
            // The waypoint nearest the current position replaces the first one and becomes the
            // first target.
            currentWaypoint = way.GetNear(transform.position);

            randomBonus = parameters.Get<DataRandomBonus>(0);
            randomBonus.OnChangedItem += OnChangedItem;

            name = "ItemRandomBonus [" + randomBonus.Id + "]";

            rectTransform.anchoredPosition = ((RectTransform)currentWaypoint.transform).anchoredPosition;

            // Show time is counted from here, so it includes the 3-unit entry tween.
            time = Time.time;

            button.onClick.AddListener(OnPointerClick);

            this.Instance<ISounds>(StaticType.Sounds).Play(soundRandomBonus);

            ended = true;

            // Shifts the start left and up by one screen height; e.g. a 1080-pixel-high screen
            // moves it by (-1080, 1080), so the tween below brings it in from off screen.
            transform.localPosition += new Vector3(-1f, 1f, 0f) * Screen.height;

            // StartMovement, given as this tween's callback, clears ended so Update begins
            // walking.
            transform.TweenPosition(StartMovement, currentWaypoint.transform.localPosition, 3f, TweenMode.OneWay);
        }

        private void StartMovement()
        {
            ended = false;
        }

        void Update()
        {
            if (ended)
                return;


            RectTransform wayTransform = (RectTransform)currentWaypoint.transform;

            // This local offset to the target shadows the dir field, which is why the field is
            // written as this.dir below.
            Vector2 dir = (wayTransform.anchoredPosition) - rectTransform.anchoredPosition;
            // Moves speed units per second toward the waypoint; e.g. 200 at 60 frames per second
            // is about 3.3 units per frame, under the 5-unit arrival radius checked next.
            rectTransform.anchoredPosition += dir.normalized * Time.deltaTime * speed;

            if (Vector2.Distance(rectTransform.anchoredPosition, wayTransform.anchoredPosition) < 5f)
            {
                // At either end of the path the direction flips and the x scale mirrors. For
                // example, with 4 waypoints, reaching index 3 going forward sets dir to -1, so the
                // next target is index 2; the check below does the same at index 0.
                if (this.dir == 1 && currentWaypoint.Index >= way.Waypoints.Length - 1)
                {
                    this.dir = -1;
                    Vector3 scale = rectTransform.localScale;
                    scale.x = this.dir;
                    rectTransform.localScale = scale;
                }

                if (this.dir == -1 && currentWaypoint.Index == 0)
                {
                    this.dir = 1;
                    Vector3 scale = rectTransform.localScale;
                    scale.x = this.dir;
                    rectTransform.localScale = scale;
                }

                // Waypoint.Index is used as the position in way.Waypoints.
                currentWaypoint = way.Waypoints[currentWaypoint.Index + this.dir];
            }

            if (Time.time - time > randomBonus.Reference.ShowTime)
            {
                // The exit goes up and toward the side the item is facing by one screen height,
                // with DestroySelf as the tween's callback. Setting ended keeps Update from
                // starting this tween again.
                transform.TweenPosition(DestroySelf, transform.localPosition + new Vector3(this.dir, 1f, 0f) * Screen.height, 3f, TweenMode.OneWay);
                ended = true;
            }
        }
        #endregion

        #region Events
        void OnChangedItem()
        {
            DestroySelf();
        }

        void OnDestroy()
        {
            if (randomBonus != null)
            {
                randomBonus.OnChangedItem -= OnChangedItem;
            }
        }

        #endregion

        #region On Receiving
        public void OnPointerClick()
        {
            Debug.Log(name + " OnPointerClick! " + randomBonus.Id);
            this.Instance<ISounds>(StaticType.Sounds).Play(soundButtonClick);

            // Hands the bonus data to the UI so the random bonus page opens for it.
            StaticType.UI.Reaction(Message.RequestPage, Page.RandomBonus, randomBonus);
        }

        public void OnPointerDown(int mouseButton)
        {
            Debug.Log(name + " on mouse click!");
        }


        public void OnPointerUp(int mouseButton)
        {
            Debug.Log(name + " OnPointerUp!");
        }

        public void Move(int index)
        {
        }

        #endregion
    }
}
