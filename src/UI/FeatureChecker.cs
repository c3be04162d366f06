/*
 * Shows gameObjectActivate once a feature, looked up by dataId, is open for the payer, and queues
 * a congratulation page for it once. Nothing is subscribed if the feature is missing or has
 * already been shown.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class FeatureChecker : UIBase
    {
        #region Fields

        [SerializeField] protected GameObject gameObjectActivate;

        protected DataFeature dataFeature;
        protected DataUnit dataUnit;

        [SerializeField] protected string dataId = "features.randomBonuses";

        #endregion
        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();

            dataFeature = ExtensionsBase.GetData<DataFeature>(ReferenceType.Features, dataId);
            if (dataFeature != null && !dataFeature.Show)
            {
                dataFeature.Subscribe();
                dataFeature.OnChangedItem += OnChanged;
                OnChanged();
            }
        }

        protected virtual void OnDestroy()
        {
            if (dataFeature != null)
            {
                dataFeature.OnChangedItem -= OnChanged;
            }
        }

        private void OnChanged()
        {
            bool _opened = dataFeature.Opened(Payer);

            gameObjectActivate.SetActive(_opened);

            // On the first opening it queues the page with the feature's icon and name, marks the
            // feature shown and unsubscribes, so the page is queued only once and later changes no
            // longer update the object.
            if (_opened && !dataFeature.Show)
            {
                StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, false, Page.CongratulationFeature, dataFeature.Reference.Icon, dataFeature.Reference.Name);
        
                dataFeature.SetShow();
                dataFeature.OnChangedItem -= OnChanged;
            }
        }
        #endregion
    }
}
