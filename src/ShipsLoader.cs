/*
 * Spawns ship models for the hangar, turns the chosen one into a controllable battle unit, and
 * prepares other ships as AI enemies. Load restores the saved ship index and shows that ship at
 * the hangar point. NextUnit messages cycle through the container; each pick replaces the previous
 * model and saves its index. On ToBattle the current ship moves to the first start point and gets
 * physics, a controller, health, inventory and a team. It then gets a camera, and subscribers
 * receive a delayed UnitInstantiated event. PrepareModelToSpawn runs the same setup for ships
 * spawned elsewhere, as enemies.
 */
namespace CyreLor
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using CyreLor.BOTS;


    public class ShipsLoader : GameObjectsLoader, IUnitsLoader
    {
        #region Fields
        [HeaderAttribute("HangarSection")]
        [SerializeField]
        private RuntimeAnimatorController baseController;
        [SerializeField]
        private Transform unitPointBase;

        [HeaderAttribute("BattleSection")]
        [SerializeField]
        private GameObject cameraPrefab;
        [SerializeField]
        private PhysicMaterial bodyMaterial;

        private Transform unitPointBattle;
        /// <summary>
        /// The ship shown in the hangar and later taken into battle; PrepareUnitModelToBase
        /// destroys the previous one before replacing it.
        /// </summary>
        private GameObject currentUnit;

        /// <summary>
        /// Stays -1 until a ship is shown; a NextUnit at -1 moves to index 0.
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
        /// Null and already present subscribers are ignored, so each subscriber gets a message at
        /// most once per Event.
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
        /// Count is read again on each pass, so a subscriber added during dispatch also receives
        /// the message.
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
        /// The base loader handles the message first. Then ToBattle selects the ship, LevelLoaded
        /// moves it to the start point, and NextUnit steps to the next ship.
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

                case Message.NextUnit:
                    this.Next(1);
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
        /// Registers this loader under UnitsLoader in the static container, where ExtensionsBase
        /// lookups by type find it; Awake calls this and OnDestroy clears the slot.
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
        /// Kept across scene loads, so the registration and the chosen ship's owner stay valid
        /// after later scenes load.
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
        /// A saved index past the last ship falls back to 0: with 3 ships, a saved 5 shows ship 0.
        /// </summary>
        protected override void Load()
        {
            base.Load();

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
        /// Wraps at both ends: with 3 ships, index 2 plus 1 gives 0 and index 0 minus 1 gives 2.
        /// The new ship replaces the old one at the hangar point.
        /// </summary>
        private void Next(int direction)
        {
            this.currentIndex += direction;

            if (this.currentIndex > this.Container.Count - 1)
            {
                this.currentIndex = 0;
            }

            if (this.currentIndex < 0)
            {
                this.currentIndex = this.Container.Count - 1;
            }

            this.PrepareUnitModelToBase(this.currentIndex, this.InstantiateUnit(this.currentIndex, this.unitPointBase, true));
        }

        /// <summary>
        /// Input no longer reaches this loader once battle starts, so NextUnit from input stops
        /// changing the ship. ToBattle can come more than once, so only the first one, while the
        /// hangar point is shown, selects the ship.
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
                this.PrepareUnitModelToControl(this.currentUnit, true);
            }
        }

        /// <summary>
        /// Without a _StartPoints object, an error is logged and the ship stays where it is.
        /// Otherwise the ship is placed at the first grandchild of that object. Unparenting takes
        /// it out from under the hangar point, so it stays active after Select hides that point.
        /// </summary>
        private void SetStartPoint()
        {
            var spawnManager = GameObject.Find("_StartPoints");

            if (spawnManager == null)
            {
                Debug.LogErrorFormat("Start Points is null!");
                return;
            }

            this.unitPointBattle = spawnManager.transform.GetChild(0).GetChild(0);
            this.currentUnit.transform.SetParent(null);
            this.currentUnit.transform.position = this.unitPointBattle.position;
        }

        /// <summary>
        /// Asks the UI to open the equipment page.
        /// </summary>
        private void Customize()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Equipment);
        }

        /// <summary>
        /// An index of -1 returns null with an error. An index past the end logs an error and uses
        /// ship 0. The copy takes the prefab's name.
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
        /// Destroys the previously shown ship, then records and saves the new index so the next
        /// Load restores it. It also gives the model the hangar animator controller.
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

        /// <summary>
        /// Ships spawned through the base loader are set up as not mine, so they get the enemy
        /// layer, team 1 and an AI.
        /// </summary>
        public override void PrepareModelToSpawn(GameObject model)
        {
            this.PrepareUnitModelToControl(model, false);
        }

        /// <summary>
        /// The Init steps add components to the model. The player's ship is kept across scene loads
        /// and gets a camera that is kept too. Its UnitInstantiated event is queued, and the Player
        /// layer and buff interaction are set. Any other ship goes on the Unit_Enemy layer and gets
        /// an AI with SetRandomWay called on its settings.
        /// </summary>
        private void PrepareUnitModelToControl(GameObject unitModel, bool isMine)
        {
            this.InitAnimation(unitModel);
            this.InitRigidbody(unitModel);
            this.InitColliders(unitModel);
            this.InitSettingsContainer(unitModel);
            this.InitController(unitModel, isMine);
            this.InitHpSystem(unitModel);
            this.InitNetPlayer(unitModel, isMine);
            this.InitInventory(unitModel);
            this.InitWeaponSwitcher(unitModel);

            if (isMine)
            {
                DontDestroyOnLoad(unitModel);

                var camera = Instantiate(this.cameraPrefab);
                DontDestroyOnLoad(camera);

                StartCoroutine(this.SendEventDelay(unitModel.transform));

                unitModel.SetLayer(LayerMask.NameToLayer("Player"));

                this.InitModelToBuffInteract(unitModel, BuffInteractorType.Unit);
            }
            else
            {
                unitModel.SetLayer(LayerMask.NameToLayer("Unit_Enemy"));

                // The AI reads its controller and settings through the collider info when it starts.
                unitModel.GetOrAdd<ColliderInfo>().Init();
                AI ai = new AI(unitModel);
                unitModel.GetComponent<IUnitController>().AI = ai;
                AISettings aISettings = unitModel.GetOrAdd<AISettings>();
                aISettings.SetRandomWay();
            }
          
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

        /// <summary>
        /// Team 0 for the player's ship, 1 for every other ship.
        /// </summary>
        private void InitNetPlayer(GameObject unitModel, bool isMine)
        {
            SimpleNetPlayer netPlayer = unitModel.GetOrAdd<SimpleNetPlayer>();

            netPlayer.TeamID = isMine ? 0 : 1;
        }

        private void InitHpSystem(GameObject unitModel)
        {
            HitPointsSystem hpSystem = unitModel.GetOrAdd<HitPointsSystem>();
            hpSystem.Init();
        }

        private void InitWeaponSwitcher(GameObject unitModel)
        {
        }

        private void InitSettingsContainer(GameObject unitModel)
        {
            SettingsContainer container = unitModel.AddComponent<SettingsContainer>();
            container.SetSetting(SettingName.Speed, new Clamper(10, 10, 10));
            container.SetSetting(SettingName.Accelerate, new Clamper(3000, 3000, 3000));
            container.SetSetting(SettingName.Turn, new Clamper(1, 1, 1));
            container.SetSetting(SettingName.HP, new Clamper(0, 100, 100));
        }

        private void InitAnimation(GameObject unitModel)
        {
            AnimatorHandler handler = unitModel.AddComponent<AnimatorHandler>();
            AnimatorSystemBase animator = unitModel.AddComponent<AnimatorSystemBase>();
            animator.LogicType = AnimatorLogicType.ToonSoldiers;
        }

        /// <summary>
        /// Frozen rotation means collisions never turn the ship; only scripts do. Interpolation
        /// smooths its drawn motion between physics steps.
        /// </summary>
        private void InitRigidbody(GameObject unitModel)
        {
            Rigidbody rb = unitModel.AddComponent<Rigidbody>();
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            rb.mass = 75;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
        }

        /// <summary>
        /// A sphere of radius 1.9, centred 0.95 up, forms the hull. A child named Head anywhere
        /// below gets a 0.25 trigger sphere, which reports overlaps without pushing anything.
        /// </summary>
        private void InitColliders(GameObject unitModel)
        {
            SphereCollider boxCollider = unitModel.AddComponent<SphereCollider>();
            boxCollider.center = Vector3.up * 0.95f;
            boxCollider.radius = 1.9f;
            boxCollider.sharedMaterial = this.bodyMaterial;

            Transform headTransform = unitModel.transform.FindRecursively("Head");

            if (headTransform != null)
            {
                SphereCollider headCollider = headTransform.gameObject.GetOrAdd<SphereCollider>();
                headCollider.radius = 0.25f;
                headCollider.isTrigger = true;
            }
        }

        private void InitController(GameObject unitModel, bool isMine)
        {
            ShipController controller = unitModel.AddComponent<ShipController>();
            controller.IsMine = isMine;
        }

        private void InitCustomizer(GameObject unitModel, bool isMine)
        {
        }

        /// <summary>
        /// Waits for the end of the frame before telling subscribers, so the event comes after the
        /// rest of this setup has run.
        /// </summary>
        private IEnumerator SendEventDelay(Transform unit)
        {
            yield return new WaitForEndOfFrame();

            this.Event(Message.UnitInstantiated, unit);
        }
        #endregion

        public GameObject Create(int unitId, bool isMine, bool ai)
        {
            return null;
        }
    }
}
