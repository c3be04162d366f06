/*
 * Health bar bound to one damage handler. Init resets the fill to full, renames the object after
 * the handler, and subscribes it to the handler. Hit messages set the fill from the Clamper's
 * Percent, and Respawn refills it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class HitPointsContext : MonoBehaviour, ISubscriber
    {
        [SerializeField] private Image hp;

        public string Description
        {
            get
            {
                return "[HitPointsContext] " + name;
            }
            set
            { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Hit:
                    // Percent is used unchanged as the fill amount.
                    hp.fillAmount = parameters.Get<Clamper>(0).Percent;
                    break;
                case Message.Respawn:
                    hp.fillAmount = 1;
                    break;
            }
        }

        public void Init(IDamageHandler damageHandler)
        {
            // A null handler leaves the bar untouched and unsubscribed.
            if (damageHandler == null) return;
            hp.fillAmount = 1;
            name = $"Info_Item({damageHandler.Description})";
            damageHandler.AddSubscriber(this);
        }
    }
}
