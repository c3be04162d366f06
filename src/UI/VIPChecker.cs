/*
 * Shows gameObjectActivate only while the purchase looked up by vipPurchaseId hasn't been bought,
 * and re-checks on every change to that purchase.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class VIPChecker : UIBase
    {
        [SerializeField] protected GameObject gameObjectActivate;
        private DataPurchase dataPurchase;
        [SerializeField] private string vipPurchaseId = "zalrarel.mergeship.purchases.vip";

        protected override void Awake()
        {
            base.Awake();
            if (dataPurchase==null)
            {
                dataPurchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, vipPurchaseId);
            }
            
            if (dataPurchase != null)
            {
                dataPurchase.OnChangedItem += OnChanged;
                OnChanged();
            }            
        }

        private void OnDestroy()
        {
            if (dataPurchase != null)
            {
                dataPurchase.OnChangedItem -= OnChanged;
            }
        }
        private void OnChanged()
        {
            // A count of 0 shows the object and 1 or more hides it; if the purchase is not found,
            // the object is never touched.
            gameObjectActivate.SetActive(dataPurchase.Count <= 0);
        }
    }
}
