/*
 * Spawns soldier units. One is shown in the hangar with a skin and later turned into a
 * controllable battle unit; others are made on request as player, AI or remote units. Load reads
 * the skin textures first, because every spawn adds a customizer that takes that list, and then
 * restores the saved unit. Every battle unit goes through the same preparation, with its
 * controller set as not mine. Select, Create and SetControlType then decide who drives it: SetMine
 * adds a camera and a delayed UnitInstantiated event, and SetAI adds the enemy layer and an AI.
 * Each prepared unit is also given a default weapon.
 */
namespace CyreLor
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using CyreLor.BOTS;
    using CyreLor.WEAPONS;


    public class UnitsLoader : GameObjectsLoader, IUnitsLoader
    {
        #region Fields
        [HeaderAttribute("HangarSection")]
        [SerializeField]
        private RuntimeAnimatorController baseController;
        [SerializeField]
        private Transform unitPointBase;

        [HeaderAttribute("BattleSection")]
        [SerializeField]
        private RuntimeAnimatorController battleController;
        [SerializeField]
        private GameObject cameraPrefab;
        [SerializeField]
        private PhysicMaterial bodyMaterial;
        [SerializeField]
        private PhysicMaterial headMaterial;

        /// <summary>
        /// Looked up by exact prefab name in the weapons loader whenever a unit is prepared.
        /// </summary>
        [SerializeField]
        private string defaultWeapon = "Weapon_DesertEagle_Name";

        /// <summary>
        /// Skin textures handed to each unit's customizer; filled in Load before any unit is
        /// spawned.
        /// </summary>
        private List<Texture2D> skinsContainer;

        private Transform unitPointBattle;
        private GameObject currentUnit;

        /// <summary>
        /// Stays -1 until Load shows a unit.
        /// </summary>
        private int currentIndex = -1;
        #endregion

        #region Implementation of ISender

        private List<ISubscriber> subscribers;

        /// <summary>
        /// Created on first access, so callers never see a null list.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null)
                {
                    this.subscribers = new List<ISubscriber>();
                }

                return this.subscribers;
            }
        }

        /// <summary>
        /// Null and duplicate subscribers are ignored, so each subscriber hears a message at most
        /// once per Event.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Count is re-read each pass, so a subscriber added during dispatch also hears the
        /// message.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        public override string Description
        {
            get
            {
                return "[UnitsLoader] " + this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// After the base loader runs, ToBattle selects the unit and LevelLoaded moves it to the
        /// start point; other messages reach only the base.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ToBattle:
                    this.Select();
                    break;

                case Message.LevelLoaded:
                    this.SetStartPoint();
                    break;
            }
        }

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.UnitsLoader; }
        }

        /// <summary>
        /// Registers under UnitsLoader in the static container, where ExtensionsBase lookups find
        /// it; the slot is cleared again on destroy.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        #endregion

        #region Basic
        /// <summary>
        /// Kept across scene loads, so the registration and the current unit's owner survive later
        /// scenes.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);

            this.SaveInstance();
        }

        protected override void OnDestroy()
        {
            DeleteInstance();
        }

        /// <summary>
        /// Skins must load before InstantiateUnit, whose customizer reads them. A saved index past
        /// the last unit falls back to 0: with 4 units, a saved 6 shows unit 0.
        /// </summary>
        protected override void Load()
        {
            base.Load();

            this.skinsContainer = new List<Texture2D>(ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).GetAll<Texture2D>(AssetBundleType.SkinsUnits));
            var index = SaveKey.Unit.Get(0);

            if (index > this.Container.Count - 1)
            {
                index = 0;
            }

            this.PrepareUnitModelToBase(index, this.InstantiateUnit(index, this.unitPointBase, true));
        }
        #endregion

        #region Methods
        /// <summary>
        /// The controller is set up as not mine during preparation and is then switched to the
        /// player here. ToBattle can come more than once, so only the first one, while the hangar
        /// point is shown, selects the unit.
        /// </summary>
        private void Select()
        {
            if (!this.unitPointBase.gameObject.activeSelf)
            {
                return;
            }

            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            this.unitPointBase.gameObject.SetActive(false);

            if (this.currentUnit != null)
            {
                this.SetStartPoint();
                this.PrepareUnitModelToControl(this.currentUnit);
                this.InitController(this.currentUnit, true);
                this.SetMine(this.currentUnit);
            }
        }

       
        /// <summary>
        /// The unit is not parented. isMine without ai gives a player controller, camera and Player
        /// layer. isMine with ai gives a not-mine controller and an AI. When isMine is false, the
        /// unit keeps only the preparation, with a not-mine controller.
        /// </summary>
        public GameObject Create(int unitId, bool isMine, bool ai)
        {
            var gO = this.InstantiateUnit(unitId, null, isMine);

            this.PrepareUnitModelToControl(gO);

            this.InitController(gO, isMine && ai == false);

            if (isMine)
            {
                if (ai == false)
                {
                    this.SetMine(gO);
                }
                else
                {
                    this.SetAI(gO);
                }
            }

            return gO;
        }

        /// <summary>
        /// Remote leaves the unit as prepared; Local and AI apply the same setup as Create.
        /// </summary>
        public void SetControlType(GameObject unitModel, UnitControlType type)
        {
            switch (type)
            {
                case UnitControlType.Local:
                    this.SetMine(unitModel);
                    break;

                case UnitControlType.Remote:
                    this.SetRemote(unitModel);
                    break;

                case UnitControlType.AI:
                    this.SetAI(unitModel);
                    break;
            }
        }


        /// <summary>
        /// Creates a camera, queues UnitInstantiated for the end of the frame, puts the unit on the
        /// Player layer and makes it a Unit buff interactor.
        /// </summary>
        private void SetMine(GameObject unitModel)
        {
            var cameraGO = Instantiate(this.cameraPrefab);

            this.StartCoroutine(this.SendEventDelay(unitModel.transform));
            
            unitModel.SetLayer(LayerMask.NameToLayer("Player"));

            this.InitModelToBuffInteract(unitModel, BuffInteractorType.Unit);
        }

        private void SetRemote(GameObject unitModel)
        {
        }

        /// <summary>
        /// Puts the unit on the Unit_Enemy layer, gives its controller a new AI and calls
        /// SetRandomWay on its AI settings.
        /// </summary>
        private void SetAI(GameObject unitModel)
        {
            unitModel.SetLayer(LayerMask.NameToLayer("Unit_Enemy"));

            // The AI reads its controller and settings through the collider info when it starts.
            unitModel.GetOrAdd<ColliderInfo>().Init();
            AI ai = new AI(unitModel);
            unitModel.GetComponent<IUnitController>().AI = ai;
            AISettings aISettings = unitModel.GetOrAdd<AISettings>();
            aISettings.SetRandomWay();
        }

        /// <summary>
        /// Places any current unit at the first grandchild of _StartPoints. Unparenting it first
        /// keeps it active after Select hides the hangar point.
        /// </summary>
        private void SetStartPoint()
        {
            var spawnManager = GameObject.Find("_StartPoints");

            this.unitPointBattle = spawnManager.transform.GetChild(0).GetChild(0);

            if (this.currentUnit != null)
            {
                this.currentUnit.transform.SetParent(null);
                this.currentUnit.transform.position = this.unitPointBattle.position;
            }
        }

        private void Customize()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Equipment);
        }

        /// <summary>
        /// An index of -1 returns null with an error; an index past the end logs an error and uses
        /// unit 0. The customizer is added here, so skins must already be loaded.
        /// </summary>
        private GameObject InstantiateUnit(int index, Transform parent, bool isMine)
        {
            if (index == -1)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}'", index);
                return null;
            }

            if (index >= this.Container.Count)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}/{1}'", index, this.Container.Count);
                index = 0;
            }

            var model = Instantiate(this.Container[index], parent, false);

            model.name = this.Container[index].name;
            Debug.LogFormat(model, "Instantiated asset '{0}'", this.Container[index]);

            this.InitCustomizer(model, isMine);

            return model;
        }



        /// <summary>
        /// Destroys the unit shown before, saves the new index for the next Load, and gives the
        /// model the hangar animator controller; InitAnimation later swaps in the battle
        /// controller.
        /// </summary>
        private void PrepareUnitModelToBase(int index, GameObject unitModel)
        {
            if (this.currentUnit != null)
            {
                Destroy(this.currentUnit);
            }

            this.currentIndex = index;
            this.currentUnit = unitModel;
            SaveKey.Unit.Set(index);

            unitModel.GetComponent<Animator>().runtimeAnimatorController = this.baseController;
        }

        public override void PrepareModelToSpawn(GameObject model)
        {
            this.PrepareUnitModelToControl(model);
        }

        /// <summary>
        /// Order matters: InitController comes before InitWeaponSwitcher, which hands the weapon to
        /// the model's IUnitController. The controller starts as not mine, and Select or Create
        /// change that afterwards.
        /// </summary>
        private void PrepareUnitModelToControl(GameObject unitModel)
        {
            this.InitAnimation(unitModel);
            this.InitRigidbody(unitModel);
            this.InitColliders(unitModel);
            this.InitSettingsContainer(unitModel);
            this.InitController(unitModel, false);
            this.InitHpSystem(unitModel);
            this.InitNetPlayer(unitModel);
            this.InitInventory(unitModel);
            this.InitWeaponSwitcher(unitModel);
        }

        private void InitInventory(GameObject model)
        {
            IInventory inventory = model.GetOrAdd<Inventory>();
            inventory.Init();
        }

        private void InitModelToBuffInteract(GameObject model, BuffInteractorType type)
        {
            BuffInteractor buffInteractor = model.GetOrAdd<BuffInteractor>();
            buffInteractor.Type = type;
        }

        private void InitNetPlayer(GameObject unitModel)
        {
            SimpleNetPlayer netPlayer = unitModel.GetOrAdd<SimpleNetPlayer>();

            // Every unit is team 0 here, whoever controls it.
            netPlayer.TeamID = 0;
        }

        private void InitHpSystem(GameObject unitModel)
        {
            HitPointsSystem hpSystem = unitModel.GetOrAdd<HitPointsSystem>();
            hpSystem.Init();
        }

        /// <summary>
        /// Finds the default weapon prefab by name and copies it under the switcher's weapon point.
        /// The weapons loader then sets it up as a pickup, and the unit's controller interacts with
        /// it at once.
        /// </summary>
        private void InitWeaponSwitcher(GameObject unitModel)
        {
            var switcher = unitModel.AddComponent<WeaponSwitcher>();
            GameObject weaponGO = ExtensionsBase.Instance<IWeaponsLoader>(StaticType.WeaponsLoader).GetWeaponByName(this.defaultWeapon);

            GameObject gO = this.InstantiateModel(weaponGO, switcher.WeaponPoint);
            ExtensionsBase.Instance<IWeaponsLoader>(StaticType.WeaponsLoader).PrepareModelToSpawn(gO);
            gO.GetComponent<IPickUpItem>().Interact(unitModel.GetComponent<IUnitController>());
        }

        private void InitSettingsContainer(GameObject unitModel)
        {
            SettingsContainer container = unitModel.AddComponent<SettingsContainer>();
            container.SetSetting(SettingName.Speed, new Clamper(1, 4.2f, 6));
            container.SetSetting(SettingName.HP, new Clamper(0, 100, 100));
        }

        private void InitAnimation(GameObject unitModel)
        {
            var animator = unitModel.GetComponent<Animator>();
            animator.runtimeAnimatorController = this.battleController;

            AnimatorHandler handler = unitModel.AddComponent<AnimatorHandler>();
            AnimatorSystemBase motor = unitModel.AddComponent<AnimatorSystemBase>();
            motor.LogicType = AnimatorLogicType.ToonSoldiers;
        }

        /// <summary>
        /// Frozen rotation means physics never turns the unit; GetOrAdd reuses a Rigidbody already
        /// on the prefab.
        /// </summary>
        private void InitRigidbody(GameObject unitModel)
        {
            Rigidbody rb = unitModel.GetOrAdd<Rigidbody>();
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            rb.mass = 75;
        }

        /// <summary>
        /// With its centre 0.95 up and a height of 1.9, the capsule spans from the model's origin
        /// to 1.9 up, so its bottom sits at the pivot. A Head child, if found, gets a 0.25 trigger
        /// sphere that reports overlaps without pushing.
        /// </summary>
        private void InitColliders(GameObject unitModel)
        {
            CapsuleCollider boxCollider = unitModel.AddComponent<CapsuleCollider>();
            boxCollider.center = Vector3.up * 0.95f;
            boxCollider.height = 1.9f;
            boxCollider.sharedMaterial = this.bodyMaterial;

            Transform headTransform = unitModel.transform.FindRecursively("Head");

            if (headTransform != null)
            {
                SphereCollider headCollider = headTransform.gameObject.GetOrAdd<SphereCollider>();
                headCollider.radius = 0.25f;
                headCollider.isTrigger = true;
            }
        }

        /// <summary>
        /// GetOrAdd reuses the controller, so a second call, as from Select or Create, only changes
        /// IsMine.
        /// </summary>
        private void InitController(GameObject unitModel, bool isMine)
        {
            SimpleController controller = unitModel.GetOrAdd<SimpleController>();
            controller.IsMine = isMine;
        }

        /// <summary>
        /// Gives the customizer the skins loaded in Load together with isMine.
        /// </summary>
        private void InitCustomizer(GameObject unitModel, bool isMine)
        {
            CustomizationToon customizer = unitModel.AddComponent<CustomizationToon>();
            customizer.SetValues(this.skinsContainer, isMine);
        }

        /// <summary>
        /// Waits for the end of the frame so the event comes after the rest of the setup.
        /// </summary>
        private IEnumerator SendEventDelay(Transform unit)
        {
            yield return new WaitForEndOfFrame();

            this.Event(Message.UnitInstantiated, unit);
        }
        #endregion
    }
}
