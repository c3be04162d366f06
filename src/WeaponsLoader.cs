/*
 * Holds weapon prefabs and turns spawned weapon copies into physical pickups. PrepareModelToSpawn
 * adds a trigger zone, pickup and inventory components, and looks up the weapon's settings by the
 * model's name in the weapon storage. It then gives the copy a spinning rigidbody and a convex
 * mesh collider. GetWeaponByName lets other loaders fetch a prefab by name; the units loader uses
 * both methods to arm new units. The loader registers itself in the static container and survives
 * scene loads.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using UnityEngine;
    using CyreLor.INTERACTIVES;
    using CyreLor.WEAPONS;


    public class WeaponsLoader : GameObjectsLoader, IWeaponsLoader
    {
        #region Fields
        [SerializeField]
        private PhysicMaterial physicMaterial;
        #endregion

        #region Implementation of ISender

        private List<ISubscriber> subscribers;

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
            get { return "[WeaponsLoader] " + this.name; }
            set { this.name = value; }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
        }

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.WeaponsLoader; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);

            this.SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
        #endregion

        #region Methods

        /// <summary>
        /// The model name must match a weapon storage entry, since both the inventory Id and the
        /// WeaponBehavior data come from that lookup. The behaviour is searched for in inactive
        /// children too. The 1.5 trigger sphere is the pickup zone.
        /// </summary>
        public override void PrepareModelToSpawn(GameObject model)
        {
            Debug.LogFormat(model, "[{0}] - prepare weapon to pick up!", model.name.FormatString("color:green"));

            SphereCollider collider = model.GetOrAdd<SphereCollider>();
            collider.radius = 1.5f;
            collider.isTrigger = true;

            PickUpWeapon pickUpWeapon = model.GetOrAdd<PickUpWeapon>();
            InventoryItem inventory = model.GetOrAdd<InventoryItem>();

            inventory.Weight = 10;
            inventory.ItemType = ItemShopType.ItemPrimary;
            inventory.Id = ExtensionsBase.Instance<IWeaponStorage>(StaticType.WeaponStorage).GetSettings(model.name).Id;
            model.GetComponentInChildren<WEAPONS.WeaponBehavior>(true).WeaponData = ExtensionsBase.Instance<IWeaponStorage>(StaticType.WeaponStorage).GetSettings(model.name);

            Rigidbody rb = model.GetOrAdd<Rigidbody>();
            // insideUnitSphere has a length of at most 1, so the random spin torque is at most
            // 500.
            rb.AddTorque(Random.insideUnitSphere * 500);

            // Only the first MeshFilter found gets a collider. Convex is needed because Unity does
            // not support non-convex mesh colliders on a non-kinematic rigidbody.
            MeshFilter meshFilter = model.GetComponentInChildren<MeshFilter>();

            if (meshFilter != null)
            {
                MeshCollider meshCollider = meshFilter.gameObject.GetOrAdd<MeshCollider>();
                meshCollider.sharedMesh = meshFilter.mesh;
                meshCollider.convex = true;
                meshCollider.material = this.physicMaterial;
            }

            model.AddComponent<InteractiveBehavior>();
            InteractiveReactorWeapon reactor = model.GetOrAdd<InteractiveReactorWeapon>();
            reactor.OneTime = true;
        }

        /// <summary>
        /// Linear search by exact name; the first match wins, and null means no prefab has that
        /// name.
        /// </summary>
        public GameObject GetWeaponByName(string name)
        {
            for (int i = 0; i < this.Container.Count; i++)
            {
                if (this.Container[i].name == name)
                {
                    return this.Container[i];
                }
            }

            return null;
        }
        #endregion
    }
}
