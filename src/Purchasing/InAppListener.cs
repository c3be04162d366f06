/*
 * Connects the game's purchase data to Unity IAP. A ProfileLoaded message runs Init, which reads
 * the purchase list and, while the shared store controller is unset, registers every referenced
 * product and starts asynchronous initialization with this object as store listener. OnInitialized
 * stores the controller and extensions, broadcasts InAppInitialized, fills each purchase with
 * store info and checks subscription receipts, granting or revoking them through
 * CheckSubscribtion. Buying goes from BuyPurchase to InitiatePurchase, and the store answers in
 * ProcessPurchase, which finalizes validated purchases and reports them to analytics; a
 * RestoreTransactions message starts an Apple restore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CyreLor.Purchasing
{
    public class InAppListener : StaticBehaviour, IInAppListener, IStoreListener
    {
        // Unity IAP objects 
        IAppleExtensions m_AppleExtensions;
        IMoolahExtension m_MoolahExtensions;
        ISamsungAppsExtensions m_SamsungExtensions;
        IMicrosoftExtensions m_MicrosoftExtensions;
        IUnityChannelExtensions m_UnityChannelExtensions;
        ITransactionHistoryExtensions m_TransactionHistoryExtensions;
        IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;
        /// <summary>
        /// Static, so every instance shares one store connection; IsInitialized needs both this and
        /// storeExtensionProvider set, which happens only in OnInitialized.
        /// </summary>
        private static IStoreController storeController;
        private static IExtensionProvider storeExtensionProvider;
        /// <summary>
        /// Assigned in Init; InitializePurchasing and OnInitialized read it, so Init must run
        /// before either.
        /// </summary>
        DataPurchases dataPurchases;

        public override StaticType StaticType => StaticType.InAppListener;
        /// <summary>
        /// True once OnInitialized has stored both store references.
        /// </summary>
        public bool IsInited => IsInitialized();

        /// <summary>
        /// The base handling runs before the purchase messages are handled.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ProfileLoaded:
                    Init();
                    break;
                case Message.RestoreTransactions:
                    RestorePurchases();
                    break;
            }
        }

        /// <summary>
        /// Reaction only hears messages sent by the statics subscribed to here.
        /// </summary>
        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
        /// <summary>
        /// Runs on each ProfileLoaded; the purchase list is reread every time, but the store is set
        /// up only while storeController is still null.
        /// </summary>
        private void Init()
        {
            dataPurchases = ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases);
            Debug.LogWarning(name + " Init");
            // If we haven't set up the Unity Purchasing reference
            if (storeController == null)
                InitializePurchasing();
        }
        /// <summary>
        /// Builds a shop entry from store metadata; the display price joins localized price and
        /// currency code, so 0.99 with USD becomes "0.99 USD". Returns null and logs an error
        /// before initialization or for an unknown id.
        /// </summary>
        public IInAppItem GetProductById(string id)
        {
            if (storeController == null)
            {
                Debug.LogError("Purchacing is not initialized yet!");
                return null;
            }
            // WithID gives null for ids that were not registered during initialization.
            var product = storeController.products.WithID(id);
            if (product == null)
            {
                Debug.LogErrorFormat("Product with id '{0}' is absent!", id);
                return null;
            }
            InAppItem item = new InAppItem(id, product.metadata.localizedTitle, product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode,
                product.metadata.isoCurrencyCode, product.metadata.localizedPrice, String.Empty, product.availableToPurchase);
            return item;
        }

        public void InitializePurchasing()
        {
            Debug.LogWarning("InitializePurchasing".FormatString("color:magenta"), this);
            // If we have already connected to Purchasing ...
            if (IsInitialized())
                return;
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Purchases with no Reference are skipped; the rest register their reference id and
            // product type with the builder.
            for (int i = 0; i < dataPurchases.Items.Count; i++)
            {
                var dataPurchase = dataPurchases.Items[i] as DataPurchase;
                if (dataPurchase.Reference == null)
                    continue;
                var reference = dataPurchase.Reference as ReferencePurchase;
                builder.AddProduct(reference.Id, reference.ProductType);
            }
            // Initialization is asynchronous: the outcome arrives in OnInitialized or
            // OnInitializeFailed, not on return.
            UnityPurchasing.Initialize(this, builder);
        }
        
        private bool IsInitialized()
        {
            return storeController != null && storeExtensionProvider != null;
        }

        public void BuyPurchase(string id)
        {
            BuyProductID(id);
        }

        /// <summary>
        /// Does nothing beyond logging when the store is not ready or the product cannot be bought;
        /// a started purchase completes later in ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    storeController.InitiatePurchase(product);
                }
                else
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
            else
                Debug.Log("BuyProductID FAIL. Not initialized.");
        }

        /// <summary>
        /// Only iPhone and macOS players run a restore; everywhere else it just logs.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        //  
        // --- IStoreListener
        //
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Store references are assigned first, so IsInitialized and GetProductById work for
            // the purchase loop below.
            Debug.LogFormat("OnInitialized: PASS! Products: '{0}'", controller.products.all.Length);
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            storeExtensionProvider = extensions;

            // Overall Purchasing system, configured with products for this application.
            storeController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
            m_SamsungExtensions = extensions.GetExtension<ISamsungAppsExtensions>();
            m_MoolahExtensions = extensions.GetExtension<IMoolahExtension>();
            m_MicrosoftExtensions = extensions.GetExtension<IMicrosoftExtensions>();
            m_UnityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
            m_TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
            m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
            // Subscribers are told before the purchases receive their store info and subscription
            // checks.
            Event(Message.InAppInitialized);
            // Maps a product's store-specific id to its introductory price data; a null dictionary
            // or missing key gives null introductory info.
            Dictionary<string, string> dic = m_AppleExtensions.GetIntroductoryPriceDictionary();

            // Each purchase is cast to DataPurchase and looked up by its ReferenceId, so these ids
            // must match the ones registered in InitializePurchasing.
            foreach (var item in dataPurchases.Items)
            {
                var dataPurchase = item as DataPurchase;
                // Every configured purchase gets its shop info, including ones that are not
                // subscriptions.
                var product = GetProductById(dataPurchase.ReferenceId);
                dataPurchase.SetInfo(product);
                var storeProduct = storeController.products.WithID(dataPurchase.ReferenceId);
                // Only subscription products are checked; a missing receipt or one not usable by
                // SubscriptionManager counts as not subscribed.
                if (storeProduct.definition.type == ProductType.Subscription)
                {
                    if (storeProduct.receipt != null)
                    {
                        if (checkIfProductIsAvailableForSubscriptionManager(storeProduct.receipt))
                        {
                            // Introductory info is looked up by store-specific id, not by the
                            // product id used elsewhere.
                            string introductory_info_dict = dic != null && dic.ContainsKey(storeProduct.definition.storeSpecificId) ? dic[storeProduct.definition.storeSpecificId] : null;
                            SubscriptionManager p = new SubscriptionManager(storeProduct, introductory_info_dict);
                            SubscriptionInfo info = p.getSubscriptionInfo();
                            // The subscription counts as active only when isSubscribed returns
                            // Result.True.
                            CheckSubscribtion(dataPurchase, info.isSubscribed() == Result.True);
                            Debug.Log("product id is: " + info.getProductId());
                            Debug.Log("purchase date is: " + info.getPurchaseDate());
                            Debug.Log("subscription next billing date is: " + info.getExpireDate());
                            Debug.Log("is subscribed? " + info.isSubscribed().ToString());
                            Debug.Log("is expired? " + info.isExpired().ToString());
                            Debug.Log("is cancelled? " + info.isCancelled());
                            Debug.Log("product is in free trial peroid? " + info.isFreeTrial());
                            Debug.Log("product is auto renewing? " + info.isAutoRenewing());
                            Debug.Log("subscription remaining valid time until next billing date is: " + info.getRemainingTime());
                            Debug.Log("is this product in introductory price period? " + info.isIntroductoryPricePeriod());
                            Debug.Log("the product introductory localized price is: " + info.getIntroductoryPrice());
                            Debug.Log("the product introductory price period is: " + info.getIntroductoryPricePeriod());
                            Debug.Log("the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());
                        }
                        else
                        {
                            Debug.Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class.");
                            CheckSubscribtion(dataPurchase, false);
                        }
                    }
                    else
                    {
                        Debug.Log("the product should have a valid receipt");
                        CheckSubscribtion(dataPurchase, false);
                    }
                }
            }
        }

        /// <summary>
        /// Syncs a subscription purchase with the store's verdict. Not subscribed but owned (Count
        /// above 0) returns it; subscribed with Count 0 finalizes it; every subscribed case then
        /// asks for the periodic reward.
        /// </summary>
        private void CheckSubscribtion(DataPurchase dataPurchase, bool result)
        {
            // In the editor the store verdict is replaced by current ownership, so nothing is
            // granted or revoked there, though periodic rewards are still requested for owned
            // items.
            if (Application.isEditor)
                result = dataPurchase.Count > 0;

            if (!result)
            {
                if (dataPurchase.Count > 0)
                    dataPurchase.Return(Payer);
            }
            else
            {
                // Final here gets a null transaction id, unlike ProcessPurchase, which passes the
                // store's id.
                if (dataPurchase.Count == 0)
                    dataPurchase.Final(Payer, null);
                // A null result queues nothing.
                var reward = dataPurchase.GetPeriodic(Payer);
                if(reward != null)
                {
                    foreach (ReferenceRewardUniversal item in reward.Items)
                    {
                        // Items with zero or negative amount queue no page; each other item queues
                        // its own page request.
                        if (item.Amount > 0)
                            ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.CongratulationReward, Page.Main, item);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a receipt can feed SubscriptionManager. The receipt must be JSON with
        /// Store and Payload; Apple App Store, Amazon and Mac App Store receipts pass, Google Play
        /// passes only if its payload's json, its developerPayload and the is_free_trial and
        /// has_introductory_price_trial keys are all present, and any other store or a null payload
        /// fails.
        /// </summary>
        private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
        {
            var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
            if (!(receipt_wrapper.ContainsKey("Store") && receipt_wrapper.ContainsKey("Payload")))
            {
                Debug.Log("The product receipt does not contain enough information");
                return false;
            }
            var store = (string)receipt_wrapper["Store"];
            var payload = (string)receipt_wrapper["Payload"];

            if (payload != null)
            {
                switch (store)
                {
                    case "GooglePlay":
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }
                        // Google Play nests JSON three deep: Payload, then its json field, then
                        // developerPayload, each a string decoded again.
                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }
                        var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }
                        return true;
                    case "AppleAppStore":
                    case "AmazonApps":
                    case "MacAppStore":
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Only logs; storeController stays null, so a later ProfileLoaded tries again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogErrorFormat("OnInitializeFailed InitializationFailureReason: {0}!", error);
        }

        /// <summary>
        /// Handles both new and restored purchases. The product is finalized in game data only when
        /// analytics validates it, but the purchase is reported and acknowledged as Complete either
        /// way, so the store will not deliver it again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            string id = args.purchasedProduct.definition.id;
            Debug.LogErrorFormat("'{0}' ProcessPurchase!", id);
            var product = GetProductById(id);
            // The transaction id is copied onto the item so that validation and Final both see it.
            product.TransactionID = args.purchasedProduct.transactionID;
            if (ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).Validate(product))
            {
                // The game-side purchase is looked up by the same store product id.
                var data = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, id);
                data.Final(Payer, product.TransactionID);
            }
            ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendPurchase(product);
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Only logs; no state changes and no event is raised.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
