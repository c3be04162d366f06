/*
 * Relays a toggle being switched on to its ToggleContainer, along with the index that ReInit
 * assigned; switching the toggle off sends nothing. Init finds the Toggle on the same object when
 * none is assigned.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class ToggleReactor : UIBase
    {
        [SerializeField] private int index;
        [SerializeField] private ToggleContainer container;
        [SerializeField] private UnityEngine.UI.Toggle toggle;

        public int Index { get => index; set => index = value; }

        public ToggleContainer Container { get => container; set => container = value; }

        protected override void Init()
        {
            base.Init();
            if (toggle == null) toggle = GetComponent<UnityEngine.UI.Toggle>();
        }

        public void Select()
        {
            if (toggle.isOn) container.Select(index);
        }
    }
}
