/*
 * Unity component that owns a WeaponLogic and connects it to input, camera, UI and sound. Awake
 * loads the settings and model of the weapon stored for its slot, Start builds the logic, and Init
 * rebuilds it for a given type. The component subscribes itself to the logic and rebroadcasts
 * animation and button events to its own subscribers, such as animator and effect children. A
 * shoot button with the configured mode fires and sends recoil and ammo updates; the same key with
 * another mode prepares instead. While AutoShot is on, FixedUpdate fires by itself.
 */
using CyreLor.WEAPONS;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS
{
    /// <summary> Компонент, определяющий поведение оружия </summary>
    public class WeaponBehavior : MonoBehaviour, IWeaponBehaviour
    {
        /// <summary>
        /// The SettingsContainer property fills this from GetComponent when it is null.
        /// </summary>
        [SerializeField] private ISettingsContainer container;

        [SerializeField] private ButtonKey keyShoot = 0;
        [SerializeField] private ButtonMode mode = ButtonMode.Press;
        [SerializeField] private LayerMask mask;

        [SerializeField] private HitType hit;
        [SerializeField] private Transform[] points;
        /// <summary>
        /// Passed to the logic; WeaponLogic.Subscribe adds the shell subscriber only when this is 0
        /// or more.
        /// </summary>
        [SerializeField] private int shellId = -1;

        [SerializeField] private bool autoShotEnabled = true;
        /// <summary>
        /// Auto-shot countdown: lowered each FixedUpdate while aiming at a RemotePlayer, refreshed
        /// otherwise.
        /// </summary>
        [SerializeField] private Clamper autoShotTime = new Clamper(1f, 1f);

        [SerializeField] private WeaponPoint modelPoint;

        [SerializeField] private WeaponType type = WeaponType.Ray;
        [SerializeField] private WeaponSlot slot;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        private WeaponLogic weapon = null;
        /// <summary>
        /// Used only until the logic exists; after that the PerformerId getter reads the logic's
        /// own id.
        /// </summary>
        private int performerId = -1;
        private int team = 0;
        private ISoundSettings soundSettings;

        public bool AutoShot { get; set; }

        public Transform[] Points
        {
            get
            {
                return points;
            }
        }

        public IWeaponData WeaponData { get; set; }

        public ISettingsContainer SettingsContainer
        {
            get
            {
                if (container == null)
                {
                    container = GetComponent<ISettingsContainer>();
                }
                return container;
            }
        }

        /// <summary>
        /// On first read, lazily creates the logic with a null inventory. The setter unsubscribes
        /// the old logic and subscribes the new one, so assigning it also broadcasts an UpdateAmmo
        /// event.
        /// </summary>
        private WeaponLogic Weapon
        {
            get
            {
                if (weapon == null)
                {
                    weapon = WeaponLogic.Create(PerformerId, type, points,
                        SettingsContainer.GetSettings(), mask, hit, shellId, null);
                    weapon.Subscribe();
                }
                return weapon;
            }
            set
            {
                if (weapon != null) weapon.UnSubscribe();
                weapon = value;
                weapon.Subscribe();
            }
        }

        public int PerformerId
        {
            get
            {
                return weapon == null ? performerId : weapon.PerformerId;
            }
            set
            {
                // Reading Weapon builds the logic if needed, so setting the id before Start
                // creates one early; Start then replaces it using this id, which is why the field
                // is also kept.
                if (Weapon != null)
                {
                    Weapon.PerformerId = value;
                }
                performerId = value;
                Debug.Log(name + " set performer id " + performerId, this);
            }
        }

        public int Team
        {
            get
            {
                return team;
            }
            set
            {
                team = value;
                Weapon.Team = value;
            }
        }

        public string Description
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogWarning("Subscriber is null!!!", this);
                return;
            }
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            Subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        /// <summary>
        /// Rebuilds the logic: the fire points become every descendant named use_point, and the
        /// mask covers only the Default and Unit_Enemy layers. This is the only path here that
        /// hands an inventory to the logic.
        /// </summary>
        public void Init(WeaponType type, HitType hit, IInventory inventory)
        {
            this.type = type;
            this.hit = hit;

            points = transform.FindRecursivelyArray("use_point").ToArray();

            // One bit per layer index: Default is layer 0, so if Unit_Enemy were layer 9, the mask
            // would be 1 | 512 = 513.
            mask = (1 << LayerMask.NameToLayer("Default")) |
                   (1 << LayerMask.NameToLayer("Unit_Enemy"));

            Weapon = WeaponLogic.Create(PerformerId, type, points,
                SettingsContainer.GetSettings(), mask, hit, shellId, inventory);

            Weapon.AddSubscriber(this);
        }

        public void Refresh()
        {
            Debug.Log(name + " Refresh!", this);
            SettingsContainer.GetSetting(SettingName.Cage).Refresh();
            Weapon.Cooldown = false;
        }

        #region UNITY
        private void Awake()
        {
            // Runs only when an entities container exists; the weapon id the profile stores for
            // this slot selects settings to copy in and a model to spawn.
            if (StaticType.Entities.Instance<IEntitiesContainer>() != null)
            {
                var weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(
                    StaticType.Profile.Instance<IProfile>().GetWeaponIdInSlot(slot));

                if (weapon != null)
                {
                    SettingsContainer.SetSettings(weapon.Settings);

                    if (modelPoint != null) modelPoint.InstantiateModel(weapon);
                }
            }

            soundSettings = GetComponent<ISoundSettings>();
        }

        private void Start()
        {
            // Start always builds a fresh logic from the current settings, replacing any made
            // earlier. The explicit Subscribe repeats the setter's call, and since duplicates are
            // ignored it only resends UpdateAmmo.
            Weapon = WeaponLogic.Create(PerformerId, type, points,
                SettingsContainer.GetSettings(), mask, hit, shellId, null);
            Weapon.Subscribe();
            Weapon.AddSubscriber(this);

            // A missing child gives null, which AddSubscriber logs and skips.
            AddSubscriber(GetComponentInChildren<IAnimatorSubscriber>());
            AddSubscriber(GetComponentInChildren<IEffectSettings>());

            SendMagazine();
        }

        /// <summary>
        /// Auto-shot casts from the first fire point toward the camera's aim point, up to Scope
        /// range. While the ray hits a RemotePlayer, the countdown drops by the step time and the
        /// UI is told what remains; at zero or below, a shot is simulated with keyShoot and mode.
        /// Any other hit, or a miss, refreshes the countdown. For example, 1 s with a 0.02 s fixed
        /// step fires on the 50th step; firing does not refresh the countdown, so later shots
        /// follow whenever CanUse allows.
        /// </summary>
        private void FixedUpdate()
        {
            if (!AutoShot) return;
            if (!Weapon.CanUse) return;

            Vector3 target = StaticType.MainCamera.Instance<IMainCamera>().PointFromCamera;
            Ray ray = new Ray(points[0].position, ((target - points[0].position)));

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, SettingsContainer.GetSetting(SettingName.Scope).current, mask))
            {
                if (LayerMask.LayerToName(hit.transform.gameObject.layer) == "RemotePlayer")
                {
                    autoShotTime.current -= Time.deltaTime;
                    if (autoShotTime.current <= 0.0f)
                    {
                        Debug.LogWarning(name + " SHOOT TO:" + hit.transform.name, this);
                        ButtonProcess(keyShoot, mode);
                    }
                    else StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
                }
                else
                {
                    autoShotTime.Refresh();
                    StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
                }
            }
            else
            {
                autoShotTime.Refresh();
                StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
            }
        }

        /// <summary>
        /// Resets the shot timer, so after re-enabling, CanUse waits a full 60/RPM interval before
        /// the next shot.
        /// </summary>
        private void OnEnable()
        {
            Weapon?.UpdateTimer();
        }

        private void OnDisable()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
            StaticType.UI.RemoveSubscriber(this);
        }
        #endregion

        /// <summary>
        /// Local firing honours CanUse (interval elapsed and no reload running); UseByNet below
        /// skips that check, so remote shots always run.
        /// </summary>
        public bool Use()
        {
            if (!Weapon.CanUse) return false;

            Weapon.Use();
            return true;
        }

        public void UseByNet()
        {
            Weapon.Use();
        }

        /// <summary>
        /// Called when the shoot key arrives with a mode other than mode.
        /// </summary>
        private void Prepare()
        {
            if (!Weapon.CanUse) return;

            Weapon.Prepare();
            Event(Message.WeaponPrepared);
        }

        private void OnDrawGizmos()
        {
            if (SettingsContainer != null && points.Length > 0)
            {
                Debug.DrawLine(points[0].position,
                    points[0].position + points[0].forward * SettingsContainer.GetSetting(SettingName.Scope).current,
                    Color.cyan);
            }
        }

        public void AddSubscriberToWeapon(ISubscriber subscriber)
        {
            if (Weapon == null) return;
            Weapon.AddSubscriber(subscriber);
        }

        /// <summary>
        /// Tells the UI the current cage and ammunition counts in a ParameterChanged message for
        /// Cage.
        /// </summary>
        public void SendMagazine()
        {
            Message message = Message.ParameterChanged;
            StaticType.UI.Reaction(message, SettingName.Cage,
                SettingsContainer.GetSetting(SettingName.Cage).current,
                SettingsContainer.GetSetting(SettingName.Ammunition).current);
        }

        private void ButtonProcess(params object[] parameters)
        {
            ButtonMode m = parameters.Get<ButtonMode>(0);
            ButtonKey key = parameters.Get<ButtonKey>(0);

            if (key == keyShoot)
            {
                if (mode == m)
                {
                    if (Use())
                    {
                        if (soundSettings != null) soundSettings.Play(EffectTarget.Shot, points[Weapon.CurrentPoint].position);

                        Event(Message.EffectRequest, EffectTarget.Shot, points[Weapon.CurrentPoint]);
                        Event(Message.WeaponUsed);

                        // Recoil shrinks as fire rate rises: 250/RPM clamped to 0.75–3. For
                        // example, 120 RPM gives 2.08, 600 RPM gives 0.42 raised to 0.75, and 50
                        // RPM gives 5 capped at 3.
                        float recoil = Mathf.Clamp(250f / SettingsContainer.GetSetting(SettingName.RPM).current, 0.75f, 3f);
                        StaticType.MainCamera.Reaction(Message.Recoil, recoil);

                        SendMagazine();
                    }
                }
                else Prepare();
            }

            switch (key)
            {
                case ButtonKey.Reload:
                    // Reload is independent of keyShoot and runs only on a Press.
                    if (parameters.Get<ButtonMode>(0) == ButtonMode.Press)
                    {
                        Weapon.Reload();
                    }
                    break;

                case ButtonKey.Fire2:
                    break;
            }
        }

        /// <summary>
        /// Zoom switches AutoShot only when autoShotEnabled is set. ImpactApplied and UpdateAmmo
        /// both resend the magazine to the UI. Button input is handled locally first, then
        /// rebroadcast to this component's subscribers.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                    if (autoShotEnabled)
                    {
                        AutoShot = parameters.Get<bool>(0);
                    }
                    break;

                case Message.ImpactApplied:
                    SendMagazine();
                    break;

                case Message.AnimationRequest:
                    Event(message, parameters);
                    break;

                case Message.UpdateAmmo:
                    SendMagazine();
                    break;

                case Message.Button:
                    ButtonProcess(parameters);
                    Event(message, parameters);
                    break;

                case Message.Targetting:
                    Weapon.SetTarget(parameters.Get<Transform>(0));
                    break;

                case Message.SoundRequest:
                    if (soundSettings != null) soundSettings.Play(parameters.Get<EffectTarget>(0), transform.position);
                    break;
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            transform.SetParent(parent, worldPositionStays);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
