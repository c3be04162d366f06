/*
 * Handles using a weapon pick-up. It does not call the base Use, so the animator and the oneTime
 * flag play no part here. Instead the item is offered to the game manager's Current, and only on
 * success is the object removed and the use reported.
 */
using CyreLor.UI;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactorWeapon : InteractiveReactor
    {
        private IPickUpItem pickUpItem;

        private IPickUpItem PickUpItem
        {
            get
            {
                if (pickUpItem == null) pickUpItem = GetComponent<IPickUpItem>();

                return pickUpItem;
            }
        }

        public override void Use(int playerId)
        {
            Debug.LogFormat(this
                , "[{0}] use!"
                , gameObject.name.FormatString("color:green"));

            // Without an IPickUpItem component, the use always counts as successful; otherwise
            // Interact's result decides, so a refused pick-up leaves the object usable.
            if (PickUpItem == null || PickUpItem.Interact(ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).Current))
            {
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveInteractive(interactive);
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveReactor(this);
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).UsedReactor(ID, playerId);
            }
        }
    }
}
