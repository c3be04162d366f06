/*
 * Sets up a weapon object from code. It applies the serialized settings to a SettingsContainer and
 * fills in defaults, then adds or reuses the WeaponBehavior, buff and effect components and wires
 * them together. Init(type, hit) stores the two values and runs the same setup.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
    public class WeaponInitializer : MonoBehaviour
    {
        [SerializeField] private WeaponType type = WeaponType.Ray;
        [SerializeField] private HitType hit;

        [SerializeField] private Settings settings;
        [SerializeField] private IInventory inventory;

        private bool needAnimation = false;

        public IInventory Inventory
        {
            get
            {
                return inventory;
            }
            set
            {
                inventory = value;
            }
        }

        public Settings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        #region INIT
        public void Init(WeaponType type, HitType hit)
        {
            this.type = type;
            this.hit = hit;

            Init();
        }

        public void Init()
        {
            var container = gameObject.GetOrAdd<SettingsContainer>();
            container.SetSettings(settings);

            // A setting whose Max is below 0.1 is treated as unset and replaced with the default
            // that follows it; set values, even small ones such as 0.5, are kept.
            if (container.GetSetting(SettingName.Scope).Max < 0.1f)
                container.SetSetting(SettingName.Scope, new Clamper(100f));
            if (container.GetSetting(SettingName.RPM).Max < 0.1f)
                container.SetSetting(SettingName.RPM, new Clamper(120f));
            if (container.GetSetting(SettingName.Damage).Max < 0.1f)
                container.SetSetting(SettingName.Damage, new Clamper(10f, 10f, 15f));
            if (container.GetSetting(SettingName.Cooldown).Max < 0.1f)
                container.SetSetting(SettingName.Cooldown, new Clamper(0f, 1f, 1f));
            if (container.GetSetting(SettingName.Cage).Max < 0.1f)
                container.SetSetting(SettingName.Cage, new Clamper(0f, 7f, 7f));
            if (container.GetSetting(SettingName.Ammunition).Max < 0.1f)
                container.SetSetting(SettingName.Ammunition, new Clamper(0f, 42f, 42f));

            // The behaviour is initialised only after the defaults exist, because its Init reads
            // these settings to build the logic, including the cage check.
            WeaponBehavior behaviour = gameObject.GetOrAdd<WeaponBehavior>();
            behaviour.Init(type, hit, inventory);

            if (needAnimation)
            {
                HandsAnimation animation = gameObject.GetOrAdd<HandsAnimation>();
                animation.Init();
            }

            var buffs = gameObject.GetOrAdd<BuffInteractor>();
            buffs.Type = BuffInteractorType.Weapon;
            // Buff events then reach WeaponBehavior.Reaction.
            buffs.AddSubscriber(behaviour);

            var effect = gameObject.GetOrAdd<EffectSettings>();
            effect.SetEffect(EffectTarget.Shot, 0, new Transform[0]);
        }
        #endregion
    }
}
