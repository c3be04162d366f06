/*
 * Sets a unit up for local or remote presentation. The unit counts as local only when it is owned
 * here and has no AI. The matching object group is then activated and the other group deactivated,
 * and the object is moved to the named physics layer. Init must be called explicitly, and it does
 * nothing without an IUnitController on the same object.
 */
using UnityEngine;

namespace CyreLor
{
    public class NetObjectsDisabler : MonoBehaviour
    {
        [SerializeField] private GameObject[] mineObjects;
        [SerializeField] private GameObject[] otherObjects;
        [SerializeField] private LayerMask mineLayer;
        [SerializeField] private LayerMask otherLayer;

        private IUnitController unitController;

        public void Init()
        {
            unitController = GetComponent<IUnitController>();
            if (unitController == null) return;
            bool mine = unitController.IsMine && unitController.AI == null;
            foreach (GameObject go in mineObjects)
            {
                go.SetActive(mine);
            }
            foreach (GameObject go in otherObjects)
            {
                go.SetActive(!mine);
            }
            if (mine)
            {
                gameObject.SetLayer(LayerMask.NameToLayer("LocalPlayer"));
            }
            else
            {
                gameObject.SetLayer(LayerMask.NameToLayer("RemotePlayer"));
            }
            // A non-local unit is tagged [AI] only when its AI is present and marked Main; every
            // other non-local unit is tagged [REMOTE].
            gameObject.name += mine ? "[MINE]" : (unitController.AI != null && unitController.AI.Main) ? "[AI]" : "[REMOTE]";
        }
    }
}
