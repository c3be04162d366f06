/*
 * A persistent scene singleton that turns a parameter array into an IImpact. Awake keeps the
 * object across scene loads and stores it as the static instance, and CreateImpact forwards to the
 * virtual Create so a subclass can change construction.
 */
using UnityEngine;

namespace CyreLor
{
    public class ImpactFactory : MonoBehaviour
    {
        // Instance.
        protected static ImpactFactory instance = null;

        void Awake()
        {
            DontDestroyOnLoad(this);
            instance = this;
        }

        public static IImpact CreateImpact(params object[] parameters)
        {
            // Before any Awake has run, or with no factory in the scene, callers get null.
            if (instance == null)
            {
                Debug.Log("Instance of impact factory is null!");
                return null;
            }

            return instance.Create(parameters);
        }

        protected virtual IImpact Create(params object[] parameters)
        {
            switch (parameters.Get<ImpactType>(0))
            {
                case ImpactType.Permanent:
                    return new PermanentChanger(parameters.Get<Settings>(0));

                case ImpactType.Timer:
                    return new TimerChanger(parameters.Get<Settings>(0), parameters.Get<float>(0));

                case ImpactType.Periodic:
                    return new PeriodicChanger(parameters.Get<Settings>(0), parameters.Get<float>(0), parameters.Get<int>(0));
            }

            // Impact types without a case also yield null.
            return null;
        }

    }

}
