using UnityEngine;
using TMPro;

namespace CyreLor.UI
{
    public class TopChecker : FeatureChecker
    {
        [SerializeField] private TextMeshProUGUI captionText;

        private DataTop dataTop;

        [SerializeField] private string dataTopId = "tops.earnings";

        protected override void Awake()
        {
            base.Awake();

            dataTop = ExtensionsBase.GetData<DataTop>(ReferenceType.Tops, dataTopId);
            if (dataTop != null)
            {
                dataTop.OnChangedItem += OnChangedTop;
                OnChangedTop();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataTop != null)
            {
                dataTop.OnChangedItem -= OnChangedTop;
            }
        }
        private void OnChangedTop()
        {
            // Place is zero-based and is displayed one-based: Place 0 shows 1. A Place of -1 or
            // lower leaves the caption unchanged.
            if (dataTop.Entered && dataTop.Place + 1 > 0)
            {
                captionText.text = (dataTop.Place + 1).ToFormatNumber();

            }
        }
    }
}
