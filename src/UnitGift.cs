/*
 * Pickup that shows one randomly chosen visual variant; when the local player collects it, it
 * increments its counter data and asks the UI for a congratulation page.
 */
using UnityEngine;

namespace CyreLor
{
    public class UnitGift : MonoBehaviour
    {
        [SerializeField] private GameObject[] variants;
        private DataLong dataLong;

        public void Init(DataLong dataLong)
        {
            this.dataLong = dataLong;
            this.name = "gift[" + dataLong.ReferenceId + "]";
            variants.RandomElement().SetActive(true);

        }

        public void Get(bool isMine)
        {
            // Hidden for any collector; only isMine adds to the counter.
            gameObject.SetActive(false);
            if (isMine)
            {
                this.dataLong.Increment();
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Congratulation, dataLong.GetText(), Color.white);
            }
        }
    }
}
