using System.Collections;
using System.Collections.Generic;
using CyreLor.ATTRIBUTES;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemUnitSpawnMergeGames : UIBase, IUIItem, IDroppableObject
    {
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI level;

        [SerializeField] private float speed = 100;
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundGetEarningOnWay = 3;
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundGetCargoOnWay = 3;
        [EffectSelector] [SerializeField] private int effectGetEarningOnWay = 3;

        [SerializeField] private EventTrigger trigger;

        [SerializeField] private Waypoint currentWaypoint;
        private Way way;

        [SerializeField, EffectSelector] private int effectGetCargo = 6;
        [SerializeField, EffectSelector] private int effectCargo = 7;
        [SerializeField, EffectSelector] private int effectTrail = 9;

        [SerializeField, EffectSelector] private int effectPutUnitToWay = 2;

        [SerializeField] private float delayMovement = 0.15f;
        [SerializeField] private float delayCargo = 0.6f;

        private DataSlot dataSlot;

        private Transform cargo;
        private Transform trail;
        private ParticleSystem getCargoParticles;
        private ParticleSystem getEarningParticles;

        private float currentSpeed;

        private DataSlots dataSlots;

        public DataSlot DataSlot => dataSlot;

        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemUnitSpawn;
        public DraggableObjectType Type => DraggableObjectType.Unit;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            way = parameters.Get<Way>(0);
            currentWaypoint = way.Waypoints[0];

            // Way and DataSlot are both read with index 0; Get appears to pick by type, so each
            // type is passed once.
            dataSlot = parameters.Get<DataSlot>(0);
            string refID = dataSlot.Id;
            string unitId = dataSlot.UnitId;
            ReferenceUnit reference = dataSlot.DataUnit.Reference;

            name = "ItemUnitMergeGames [" + reference.Id + "_" + refID + "]";
            level.text = reference.Level.ToString();

            Sprite iconAction = ResourcesLoader.Load<Sprite>(reference.IconAction);
            if (iconAction != null)
            {
                icon.sprite = iconAction;
            }

            // Starts at the first waypoint, moved right by half the icon width, and then heads for
            // waypoint 1.
            rectTransform.localPosition = currentWaypoint.transform.localPosition + new Vector3(icon.rectTransform.sizeDelta.x / 2, 0, 0);

            currentWaypoint = way.Waypoints[1];
            Swap();

            // The put-on-track effect plays only when the bool parameter is false.
            if (!parameters.Get<bool>(0))
            {
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectPutUnitToWay, rectTransform.position, Quaternion.identity);
            }

            getCargoParticles = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectGetCargo, rectTransform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            getCargoParticles.transform.SetParent(rectTransform);
            getCargoParticles.Stop();

            getEarningParticles = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectGetEarningOnWay, rectTransform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            getEarningParticles.transform.SetParent(rectTransform);
            getEarningParticles.Stop();

            trail = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectTrail, rectTransform.position, Quaternion.identity);
            if (trail != null)
            {
                trail.SetParent(rectTransform);
            }

            currentSpeed = dataSlot.DataUnit.CurrentSpeed;
        }
        float time;
        public void OnAccelerate()
        {
            // Taps less than 1.5 seconds apart are ignored; the timestamp is updated before the
            // pointer check, so a refused call still starts the cooldown.
            if (Time.time - time < 1.5f)
            {
                return;
            }
            time = Time.time;
            if (Application.isEditor)
            {
                if (!Input.GetMouseButton(0))
                {
                    return;
                }
            }
            else
            {
                if (Input.touchCount == 0)
                {
                    return;
                }
            }
            // A refused tap leaves a running decay going, so the boost still falls back to 1.
            if (slowCoroutine != null)
            {
                StopCoroutine(slowCoroutine);
            }
            if (soundAccelerate != -1)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundAccelerate);
            }
            base.transform.TweenScale(OnEndTween, TweenMode.PingPong);
        }

        private void OnEndTween()
        {
            slowCoroutine = StartCoroutine(Slow());
        }

        [SerializeField] private float k = 1;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundAccelerate = -1;

        private Coroutine slowCoroutine;

        /// <summary>
        /// The multiplier rises fast to 4 (about 0.5 s at 6 per second), then decays slowly back to
        /// 1 (about 4 s at 0.75 per second), and ends at exactly 1.
        /// </summary>
        private IEnumerator Slow()
        {
            while (k < 4)
            {
                k += Time.deltaTime * 6;
                yield return null;
            }
            while (k > 1)
            {
                k -= Time.deltaTime * 0.75f;
                yield return null;
            }
            k = 1;
        }

        private void Update()
        {
            // Waits delayMovement seconds before moving; the field counts down and is not reset.
            if (delayMovement > 0)
            {
                delayMovement -= Time.deltaTime;
                return;
            }
            if (!Application.isPlaying)
            {
                return;
            }
            RectTransform sourcePosition = (RectTransform)currentWaypoint.transform;

            Vector2 currentPosition = (Vector2)rectTransform.localPosition;
            Vector2 targetPosition = sourcePosition.localPosition;

            Vector2 direction = (targetPosition - currentPosition);

            // Step length per frame is unit speed × deltaTime × speed × k, so a tap boost of k = 4
            // makes the unit four times faster.
            currentPosition = currentPosition + direction.normalized * dataSlot.DataUnit.CurrentSpeed * Time.deltaTime * speed * k;

            // A waypoint counts as reached within half the icon width, so a fast unit can't
            // overshoot and circle it.
            float distance = icon.rectTransform.sizeDelta.x / 2;

            if (Vector2.Distance(currentPosition, targetPosition) < distance)
            {
                switch (currentWaypoint.Type)
                {
                    case WaypointType.Finish:
                    case WaypointType.Start:
                        // Income is paid at both the Start and Finish waypoints and scaled by the
                        // current boost k.
                        dataSlot.Earning(k);
                        ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundGetEarningOnWay);
                        // Unparented so the burst stays where it was earned instead of travelling
                        // with the unit.
                        getEarningParticles.transform.SetParent(null);
                        getEarningParticles.transform.position = rectTransform.position;
                        getEarningParticles.Play();
                        ExtensionsBase.Reaction(StaticType.UI, Message.Earnings);
                        break;
                    default:
                        break;
                }
                // Moves to the next waypoint by index and wraps back to 0 after the last, so the
                // unit loops the track.
                currentWaypoint = way.Waypoints[currentWaypoint.Index < way.Waypoints.Length - 1 ? currentWaypoint.Index + 1 : 0];

                Swap();
            }
            rectTransform.localPosition = currentPosition;
        }

        private void OnDestroy()
        {
            if (ExtensionsBase.Exists(StaticType.Effects))
            {
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool(effectGetCargo, getCargoParticles);
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool(effectGetEarningOnWay, getEarningParticles);
            }
        }

        private IEnumerator CargoDelay(Transform effect, float value)
        {
            yield return new WaitForSeconds(value);
            effect.SetParent(rectTransform);
            effect.TweenPosition(null, transform.transform.InverseTransformPoint(effect.position), Vector3.zero, 0.4f);
        }

        /// <summary>
        /// Flips the icon toward the next waypoint; a zero x difference counts as moving right.
        /// </summary>
        private void Swap()
        {
            RectTransform sourcePosition = (RectTransform)currentWaypoint.transform;
            Vector2 currentPosition = (Vector2)rectTransform.localPosition;
            Vector2 targetPosition = sourcePosition.localPosition;

            if (Mathf.Sign((targetPosition - currentPosition).x) >= 0)
            {
                icon.transform.localScale = new Vector3(-1, 1, 1);
                if (cargo != null)
                {
                    cargo.gameObject.SetActive(true);
                }
            }
            else
            {
                icon.transform.localScale = new Vector3(1, 1, 1);
                if (cargo != null)
                {
                    cargo.gameObject.SetActive(false);
                }
            }
        }
        private void OnReturnClick()
        {
            dataSlot.SetState(UnitState.Normal);
        }

        public void OnPointerClick(int mouseButton)
        {
            Debug.Log(name + " OnPointerClick!");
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

        private void Start()
        {
            dataSlots = GetDatas<DataSlots>(ReferenceType.Slots);
        }

        public void OnDrop()
        {
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                // A unit is sent onto the track only while a free track place remains; otherwise
                // the drop is ignored.
                if (!dataSlots.HasFreeWay)
                {
                    return;
                }
                ItemUnitMergeGames item = (ItemUnitMergeGames)draggableObject;
                item.PutIntoWay();
            }
        }
    }
}
