/*
 * Abstract base for the firing logic of every weapon kind. Create picks the subclass for a
 * WeaponType and stores the fire points, settings, mask and ids. Use runs an ordered action list
 * (Perform, timer reset, then a cage decrement for weapons created with rounds) and broadcasts
 * UpdateAmmo. An empty cage triggers Reload, which blocks use and starts a coroutine that waits
 * for ammunition and the cooldown time before moving rounds into the cage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS
{
    public abstract class WeaponLogic : IWeapon
    {
        public Settings settings;

        protected Transform target;

        protected Transform[] points;
        protected LayerMask mask = 0;

        protected HitType hit;

        protected int performerId = -1;
        protected int shellId = -1;

        protected float useTime = -1f;
        protected float cageTime = -1f;

        /// <summary>
        /// Set while reloading; CanUse stays false until it clears.
        /// </summary>
        private bool cooldown;

        private List<IWeaponAction> actions;
        private int currentPoint;
        private int team = 0;
        
        private IInventory inventory;
        private int consumableId = -1;

        #region PROPERTIES
        protected Transform Point
        {
            get
            {
                return points[CurrentPoint];
            }
        }

        /// <summary>
        /// Without a target, aims one unit short of Scope along the fire point's forward direction;
        /// for example, Scope 100 gives a point 99 units ahead.
        /// </summary>
        protected Vector3 AimingPoint
        {
            get
            {
                if (target == null)
                {
                    return Point.position + Point.forward * (settings[SettingName.Scope].current - 1f);
                }
                return target.position;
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
            }
        }

        public int CurrentPoint
        {
            get
            {
                return currentPoint;
            }
        }

        public bool CanUse
        {
            get
            {
                // Allowed once more than 60/RPM seconds have passed since the last Use and no
                // reload is running; for example, 120 RPM needs over 0.5 s between shots.
                return (Time.time - useTime > (60f / settings[SettingName.RPM].current)) && !cooldown;
            }
        }

        public bool Cooldown { 
            get
            {
                return cooldown;
            }
            set
            {
                cooldown = value;
                // Clearing cooldown also calls StopStaticCoroutine for this weapon, the same key
                // Reload used to start its coroutine.
                if (!value) StaticType.Coroutines.Instance<ICoroutines>().StopStaticCoroutine(this);
            }
        }

        public int PerformerId
        {
            get
            {
                return performerId;
            }
            set
            {
                performerId = value;
            }
        }

        protected Vector3 Dispersion
        {
            get
            {
                // The spread factor is 0.5 minus seconds since the last shot, clamped to 0–0.05,
                // times a random point in the unit sphere and Radius. It is 0.05 up to 0.45 s
                // after a shot, 0.02 at 0.48 s, and zero from 0.5 s.
                return Mathf.Clamp(0.5f - (Time.time - useTime), 0.0f, 0.05f) * Random.insideUnitSphere * settings[SettingName.Radius].current;
            }
        }
        #endregion

        #region BEHAVIOUR
        public string Description
        {
            get
            {
                return "[Weapon]";
            }
            set
            {
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null) return;
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            Subscribers.Remove(observer);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion

        #region INIT
        public static WeaponLogic Create(int performerId, WeaponType type, Transform[] points, Settings settings, LayerMask mask, HitType hit, int shellId, IInventory inventory)
        {
            WeaponLogic weapon = null;

            switch (type)
            {
                case WeaponType.Melee:
                    weapon = new MeleeWeapon();
                    break;

                case WeaponType.Ray:
                    weapon = new RayWeapon();
                    break;

                case WeaponType.Shell:
                    weapon = new ShellWeapon();
                    break;

                case WeaponType.Grenader:
                    weapon = new GrenadeLauncher();
                    break;

                case WeaponType.Spawner:
                    weapon = new SpawnerWeapon();
                    break;
            }

            weapon.Init(performerId, points, settings, mask, hit, shellId, inventory);
            return weapon;
        }

        private void Init(int performerId, Transform[] points, Settings settings, LayerMask mask, HitType hit, int shellId, IInventory inventory)
        {
            this.performerId = performerId;
            this.points = points;
            this.settings = settings;
            this.mask = mask;
            this.hit = hit;
            this.shellId = shellId;
            this.inventory = inventory;

            // Order matters: Perform runs before the timer reset, so subclasses still see the
            // previous useTime, and the cage step runs last.
            actions = new List<IWeaponAction>();
            actions.Add(new WeaponUse(this));
            actions.Add(new WeaponUpdateTimer(this));

            // The cage step is chosen once, from the cage contents at creation: a weapon created
            // with an empty cage never decrements it.
            if (settings[SettingName.Cage].current > 0f) actions.Add(new WeaponChangeCage(this));
        }

        public void UnSubscribe()
        {
            
        }

        public void Subscribe()
        {
            // Effects always listen, and the shell spawner only when shellId is 0 or more; the
            // current settings are then broadcast as UpdateAmmo.
            AddSubscriber(StaticType.Effects.Instance<IEffects>());

            if (shellId >= 0) AddSubscriber(Shells.Instance);

            Event(Message.UpdateAmmo, settings);
        }
        #endregion

        public void SetTarget(Transform target)
        {
            ColoredDebug.Log("Weapon set target: [" + target.GetName() + "]", target, "orange");
            this.target = target;
        }

        public void Use()
        {
            // For example, with one round in the cage, ChangeCage drops it to 0 and starts Reload
            // inside this same Use.
            for (int i = 0; i < actions.Count; i++) actions[i].Execute();

            Event(Message.UpdateAmmo, settings);
        }

        public virtual void Prepare()
        {
            
        }

        /// <summary>
        /// Subclasses that call this first see Point already advanced to the next fire point.
        /// </summary>
        public virtual void Perform()
        {
            NextPoint();
        }

        protected void NextPoint()
        {
            currentPoint++;
            if (currentPoint >= points.Length) currentPoint = 0;
        }

        public void UpdateTimer()
        {
            useTime = Time.time;
        }

        public void ChangeCage()
        {
            settings[SettingName.Cage].current--;
            if (settings[SettingName.Cage].current <= 0f) new WeaponReload(this).Execute();

            Event(Message.UpdateAmmo, settings);
        }

        public void Reload()
        {
            // Blocks CanUse until CooldownRoutine finishes or Cooldown is cleared.
            cooldown = true;

            Event(Message.AnimationRequest, AnimationType.Reload, true);

            // With a negative Cooldown no coroutine starts, so the weapon stays blocked until
            // Cooldown is cleared, as WeaponBehavior.Refresh does.
            if (settings[SettingName.Cooldown].current >= 0f)
            StaticType.Coroutines.Instance<ICoroutines>().
                StartStaticCoroutine(this, CooldownRoutine(settings[SettingName.Cooldown].current));

            Event(Message.SoundRequest, EffectTarget.Reloading);
        }

        private IEnumerator CooldownRoutine(float time)
        {
            // Rounds needed to fill the cage, computed before any waiting; for example, Max 7 with
            // current 0 gives 7.
            int amount = (int)(settings[SettingName.Cage].Max - settings[SettingName.Cage].current);
            
            if (inventory != null && consumableId != -1)
            {
                settings[SettingName.Ammunition].current = inventory.
                                        GetConsumable(consumableId, amount);
            }

            // Only when ammunition is limited (Max above 0.1): waits each frame until at least one
            // round is available, then caps the refill at what remains, so 3 left for a need of 7
            // gives 3.
            if (settings[SettingName.Ammunition].Max > 0.1f)
            {
                while (settings[SettingName.Ammunition].current < 1.0f)
                {
                    yield return null;
                }

                amount = (int)Mathf.Min(settings[SettingName.Ammunition].current, amount);
            }

            yield return new WaitForSeconds(time);

            cooldown = false;
            
            // The same amount is subtracted from ammunition and added to the cage; with unlimited
            // ammunition, the full need is added.
            settings[SettingName.Ammunition].Plus(-amount);
            settings[SettingName.Cage].Plus(amount);

            Event(Message.UpdateAmmo, settings);
        }
    }
}
