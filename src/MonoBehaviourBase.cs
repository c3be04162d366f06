/*
 * Base class giving behaviours lazy access to shared services: each property fetches its service
 * through ExtensionsBase.Instance on first read and caches it, retrying on later reads while the
 * lookup returns null.
 */
using UnityEngine;

namespace CyreLor
{
    public class MonoBehaviourBase : MonoBehaviour
    {
        /// <summary>
        /// vibrationSystem and ui are protected, so a subclass reading the field instead of the
        /// property sees null until the property has been read once.
        /// </summary>
        protected IVibrationSystem vibrationSystem;
        private IPayer payer;
        private IAnalitycs analitycs;
        protected IUI ui;

        protected IVibrationSystem VibrationSystem
        {
            get
            {
                if (vibrationSystem == null)
                    vibrationSystem = ExtensionsBase.Instance<IVibrationSystem>(StaticType.VibrationSystem);
                return vibrationSystem;
            }
        }

        protected IPayer Payer
        {
            get
            {
                // The payer is filled from the ProfileCommon service, which must therefore also
                // implement IPayer.
                if (payer == null)
                    payer = ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon);
                return payer;
            }
        }

        protected IAnalitycs Analitycs
        {
            get
            {
                if (analitycs == null)
                    analitycs = ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs);
                return analitycs;
            }
        }

        protected IUI UI
        {
            get
            {
                if (ui == null)
                    ui = ExtensionsBase.Instance<IUI>(StaticType.UI);
                return ui;
            }
        }
    }
}
