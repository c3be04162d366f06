/*
 * Wraps single WeaponLogic operations as IWeaponAction commands, so WeaponLogic.Use can run a list
 * of them in order. Each action keeps the weapon it was built for and forwards Execute to one
 * method. WeaponReload is also created directly by ChangeCage when the cage empties.
 */
namespace CyreLor.WEAPONS
{
    /// <summary> Действие оружия - использование </summary>
    public class WeaponUse : IWeaponAction
    {
        private WeaponLogic weapon;

        public WeaponUse(WeaponLogic weapon)
        {
            this.weapon = weapon;
        }

        public void Execute()
        {
            // In Use's list this runs before the timer update, so Perform still sees the previous
            // shot's time.
            weapon.Perform();
        }
    }

    /// <summary> Действие оружия - обновление счётчика времени </summary>
    public class WeaponUpdateTimer : IWeaponAction
    {
        private WeaponLogic weapon;

        public WeaponUpdateTimer(WeaponLogic weapon)
        {
            this.weapon = weapon;
        }

        public void Execute()
        {
            weapon.UpdateTimer();
        }
    }

    /// <summary> Действие оружия - смена магазина </summary>
    public class WeaponChangeCage : IWeaponAction
    {
        private WeaponLogic weapon;

        public WeaponChangeCage(WeaponLogic weapon)
        {
            this.weapon = weapon;
        }

        public void Execute()
        {
            // Present in the list only when the cage held rounds when the logic was created.
            weapon.ChangeCage();
        }
    }

    /// <summary> Действие оружия - перезарядка </summary>
    public class WeaponReload : IWeaponAction
    {
        private WeaponLogic weapon;

        public WeaponReload(WeaponLogic weapon)
        {
            this.weapon = weapon;
        }

        public void Execute()
        {
            weapon.Reload();
        }
    }
}
