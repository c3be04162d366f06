/*
 * Assembles a unit at run time by adding the components it needs. Init is the entry point and must
 * be called explicitly. It gives the settings a default HP, sets up hit points, then adds the
 * controller for the chosen type, an optional AI, and the weapon and auto-aiming on a descendant
 * named "Main Turret". AI setup needs a PController on the object, which the Tank branch adds
 * through TopDownCar.
 */
using UnityEngine;
using CyreLor.BOTS;
using CyreLor.WEAPONS;

namespace CyreLor
{
    public class UnitInitializer : MonoBehaviour
    {
        public ControllerType type;
        public bool isAI;
        public void Init()
        {
            SettingsContainer setCont = gameObject.GetOrAdd<SettingsContainer>();
            
            // A Max below 0.1 counts as unset, so a configured HP is kept and only a missing one
            // becomes 100.
            if(setCont.GetSetting(SettingName.HP).Max < 0.1f)
            {
                setCont.SetSetting(SettingName.HP, new Clamper(100));
            }
            
            HitPointsSystem healthCont = gameObject.GetOrAdd<HitPointsSystem>();
            healthCont.Init();

            InitController(setCont);
            InitAI();
            InitWeapon();
        }

        

        void InitWeapon()
        {
            // The unit needs a descendant with exactly this name.
            GameObject turret = transform.FindRecursively("Main Turret").gameObject;
            WeaponInitializer weaponInit = turret.GetOrAdd<WeaponInitializer>();
            weaponInit.Init();
            AimingSystemAuto aiming = turret.GetOrAdd<AimingSystemAuto>();
            aiming.Init(this.transform);
        }

        void InitController(SettingsContainer setCont)
        {
            switch (type)
            {
                case ControllerType.Human:
                    AnimatorSystemSimple anim = gameObject.GetOrAdd<AnimatorSystemSimple>();
                    anim.Init();
                    // Human speed is always overwritten with 250. The Tank branch, by contrast,
                    // keeps a configured speed.
                    setCont.SetSetting(SettingName.Speed, new Clamper(250));
                    break;
                case ControllerType.Tank:
                    InitRigidBody();
                    TopDownCar tdc = gameObject.GetOrAdd<TopDownCar>();
                    // Inside the Tank case this comparison is always true.
                    tdc.Init(type == ControllerType.Tank);
                    if (setCont.GetSetting(SettingName.AngularSpeed).Max < 0.1f)
                    {
                        setCont.SetSetting(SettingName.AngularSpeed, new Clamper(0f, 60, 60));
                    }
                    if(setCont.GetSetting(SettingName.Speed).Max < 0.1f)
                    {
                        setCont.SetSetting(SettingName.Speed, new Clamper(0f, 20, 20));
                    }
                    break;
            }
        }

        void InitAI()
        {
            if (isAI)
            {
                AI ai = new AI(this.gameObject);
                gameObject.GetComponent<PController>().AI = ai;
                ai.Init();
            }
        }

        void InitRigidBody()
        {          
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
            if(rigidbody != null)
            {
                // An existing Rigidbody keeps its own settings, and only a newly added one gets
                // the values below.
                return;
            }
            rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.mass = 750f;
            rigidbody.drag = 1f;
            rigidbody.angularDrag = 0.4f;
            // Built-in gravity is off. TopDownCar's Gravity only tilts the body to match the
            // ground.
            rigidbody.useGravity = false;
            rigidbody.constraints = RigidbodyConstraints.None;
            rigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
    }
}
