/*
 * Manages the weapon models shown on a character, keeping at most one model per weapon slot. Each
 * model is parented under the child weapon point that matches its weapon class. In Start, unless
 * the base class has a message set, it subscribes the animator processor, animator switcher and IK
 * components found in its children and builds the point table. It then shows the current weapon
 * from the weapon data and repeats that whenever the data's collection changes, announcing each
 * result with a ModelInstantiated event.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class WeaponModelSwitcher : ModelSwitcher
    {
        [SerializeField] private Vector3 position = new Vector3(-0.22f, 0.025f, 0.15f);
        [SerializeField] private Vector3 rotation = new Vector3(80.0f, 115.0f, 115.0f);
        [SerializeField] private Vector3 scale = new Vector3(2.0f, 2.0f, 2.0f);

        private Dictionary<WeaponClass, WeaponPoint> points;
        private Dictionary<WeaponSlot, Model> modelsBySlot;

        private DataWeapons dataWeapons;

        private void Init()
        {
            // The guard lets Init run safely from both Start and InstantiateModel, whichever is
            // called first.
            if (this.points != null) return;
            this.points = new Dictionary<WeaponClass, WeaponPoint>();
            modelsBySlot = new Dictionary<WeaponSlot, Model>();
            WeaponPoint[] points = GetComponentsInChildren<WeaponPoint>();
            for (int i = 0; i < points.Length; i++)
            {
                // Assigning through the indexer means a later point with the same class replaces
                // an earlier one instead of throwing.
                this.points[points[i].WeaponClass] = points[i];
            }
        }

        protected override Model SetModel(params object[] parameters)
        {
            IWeaponEntity weaponEntity = parameters.Get<IWeaponEntity>(0);
            if(weaponEntity == null)
            {
                Debug.LogError($"Weapon entity is null!");
                return null;
            }
            // An Unknown weapon class produces no model and leaves the slot's existing model in
            // place.
            if (weaponEntity.WeaponClass == WeaponClass.Unknown) return null;
            Model lastModel = null;
            // The previous model in the same slot is destroyed before the new one is made.
            // modelsBySlot stays null until Init has run.
            if (modelsBySlot != null && modelsBySlot.TryGetValue(weaponEntity.Slot, out lastModel))
            {
                lastModel.DestroySelf();
                modelsBySlot.Remove(weaponEntity.Slot);
            }
            Model model = base.SetModel(parameters);
            // If the base class returns no model, the slot stays empty, because the old model has
            // already been removed.
            if (model == null) return null;
            modelsBySlot[weaponEntity.Slot] = model;
            return model;
        }

        protected override void Start()
        {

            base.Start();
            // A switcher configured with a message skips weapon setup entirely.
            if (Message != Message.None) return;
            AddSubscriber(GetComponentInChildren<IAnimatorProcessor>());
            AddSubscriber(GetComponentInChildren<AnimatorSwitcher>());
            AddSubscriber(GetComponentInChildren<IIKController>());
            Init();
            dataWeapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
            if (dataWeapons != null)
            {
                Event(Message.ModelInstantiated, SetModel(dataWeapons.Current));
                dataWeapons.OnChangedCollection += OnChangeDataWeapons;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if(dataWeapons != null)
            {
                // Matches the subscription made in Start, so the weapon data stops calling
                // OnChangeDataWeapons on this destroyed object.
                dataWeapons.OnChangedCollection -= OnChangeDataWeapons;
            }
        }

        private void OnChangeDataWeapons()
        {
            Event(Message.ModelInstantiated, SetModel(dataWeapons.Current));
        }



        protected override Model InstantiateModel(Model model)
        {
            Init();
            // The cast requires the supplied model to be a ModelWeapon; any other type throws
            // InvalidCastException.
            ModelWeapon modelWeapon = (ModelWeapon)Instantiate(model);

            WeaponPoint weaponPoint = null;
            Transform parent = transform;
            ModelPointType pointType = ModelPointType.Shop;
            // The parent falls back in order: the point for the weapon's own class, then the
            // AssaultRifle point, then this object's transform with the Shop point type when
            // neither point exists.
            if (points.TryGetValue(modelWeapon.WeaponClass, out weaponPoint))
            {
                parent = weaponPoint.transform;
                pointType = weaponPoint.Type;
            }
            else
            {
                if (points.TryGetValue(WeaponClass.AssaultRifle, out weaponPoint))
                {
                    parent = weaponPoint.transform;
                    pointType = weaponPoint.Type;
                }
            }
            modelWeapon.SetParent(parent, pointType);
            return modelWeapon;
        }
    }
}
