/*
 * Makes the damage overlay more opaque as health drops. It is driven by ParameterChanged messages
 * for the Health setting from the UI sender, and other settings are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelDamage : UIBase, ISubscriber
    {
        [SerializeField]
        Image damageImage;
        [SerializeField]
        Image deathImage;

        public virtual string Description
        {
            get { return "[PanelDamage] " + name; }
            set { name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ParameterChanged:
                    {
                        switch (parameters.Get<SettingName>(0))
                        {
                            case SettingName.Health:
                                {
                                    var color = damageImage.color;

                                    // Alpha is one minus the ratio of the float at index 0 to the
                                    // float at index 1. A health of 25 of 100 gives 0.75, and full
                                    // health gives 0, which is fully transparent.
                                    color.a = 1 - (parameters.Get<float>(0) / parameters.Get<float>(1));

                                    damageImage.color = color;
                                }
                                break;

                            default:
                                break;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region BaseInterface

        #endregion

        #region UnityEvents

        private void Start()
        {
            // Subscription starts in Start and ends in OnDestroy. Messages sent before this
            // object's Start are not received.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
