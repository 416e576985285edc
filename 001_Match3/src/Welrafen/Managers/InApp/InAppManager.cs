/*
 * Runs in-app purchasing through Unity IAP. Initialize builds a configuration from the default
 * product catalog for the device's store and starts UnityPurchasing, which later calls either
 * OnInitialized or OnInitializeFailed. On success each store product is wrapped in an InAppData,
 * and subscription receipts set IsSubscribed and the player's premium state before the one-shot
 * init callback fires. Purchases need the controller from initialization and run one at a time.
 * The store answers through ProcessPurchase or OnPurchaseFailed, which clear PurchaseInProgress
 * and hand the matching InAppData to the purchase callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.Analytics;
using Welrafen.Managers.InApp.Data;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Utils;
using Events.UIEvents;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;

namespace Welrafen.Managers.InApp
{
    public class InAppManager : IStoreListener, IIAPPurchaseManager
    {
        private ITransactionHistoryExtensions _transactionHistoryExtensions;
        private IAppleExtensions _appleExtensions;
        private IGooglePlayStoreExtensions _googlePlayStoreExtensions;

        private IStoreController _storeController;
        /// <summary>
        /// Gate checked and cleared by ConfirmPendingPurchase. Confirmation happens only while it
        /// is true.
        /// </summary>
        private bool _isPendingPurchase;
        /// <summary>
        /// Set when an Apple promotional purchase is intercepted. While true, a failed purchase
        /// shows no connection popup. It is cleared after the purchase is processed or fails.
        /// </summary>
        public bool InPromoPurchaseFlow { get; private set; } = false;

        public bool IsSubscribed { get; private set; }
        public DateTime SubscriptionPurchasedDate { get; private set; }

        public bool IsInitialized => _storeController != null;
        public bool PurchaseInProgress { get; private set; } = false;
        public string LastTransactionId { get; private set; }
        public bool NeedConfirmationPurchase { get; set; }

        /// <summary>
        /// Set by PurchaseWithoutProcessing. The next ProcessPurchase or OnPurchaseFailed skips
        /// callbacks and analytics, then clears it.
        /// </summary>
        bool skipProcessing = false;
        /// <summary>
        /// One-shot: it is set to null right after being invoked, both on success and on failure.
        /// </summary>
        private Action<bool> _onInitedCallback;
        private Action<bool, IInAppData> _onPurchaseResult;
        /// <summary>
        /// Product most recently reported to the purchase callback. ConfirmPendingPurchase confirms
        /// this product's transaction.
        /// </summary>
        private InAppData _lastPurchasedData;

        private List<InAppData> _inappProducts;

        readonly GameSession gameSession;
        /// <summary>
        /// Timer that Restore starts to lift the blocking UI after 15 seconds. ProcessPurchase
        /// disposes it when any purchase arrives.
        /// </summary>
        IDisposable restoreTimer;

        public InAppManager(GameSession gs)
        {
            gameSession = gs;
            _inappProducts = new List<InAppData>();
        }

        public void Initialize(bool needConfirmation, Action<bool> initializedCallback, Action<bool, IInAppData> purchasedCallback)
        {
            Log("INITIALIZE PM");
            NeedConfirmationPurchase = needConfirmation;
            this._onInitedCallback = initializedCallback;
            this._onPurchaseResult = purchasedCallback;

            // A repeated call reports success at once and does not reinitialize. The callbacks
            // passed in this call still replace the earlier ones.
            if (IsInitialized)
            {
                Debug.LogWarning("InAppManager Initialized already");
                this._onInitedCallback.Invoke(true);
                _onInitedCallback = null;
                return;
            }
            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = GetConfigurationBuilder();

            var productCatalog = ProductCatalog.LoadDefaultCatalog();
            foreach (var pcItem in productCatalog.allValidProducts)
            {
                string Call = "InAppManager.Initialize add product ";
                // Each store-specific id is registered under its store name. For example, the
                // entry (abc, GooglePlay) maps abc to GooglePlay in sids. Products without store
                // ids use their catalog id on every store.
                if (pcItem.allStoreIDs.Count > 0)
                {
                    var sids = new IDs();
                    foreach (var storeID in pcItem.allStoreIDs)
                    {
                        Call += ("(" + storeID.id + ", " + storeID.store + ") ");
                        sids.Add(storeID.id, new string[] { storeID.store });
                    }

                    builder.AddProduct(pcItem.id, pcItem.type, sids);
                }
                else
                {
                    builder.AddProduct(pcItem.id, pcItem.type);
                }
                Call += pcItem.id;
                Log(Call);
            }

            // Promotional purchases started from the App Store are routed to OnPromotionalPurchase
            // before they proceed.
            builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);
            // Asynchronous. The result arrives later on this listener through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Chooses the store module by device: iOS gets the Apple App Store, Amazon gets the Amazon
        /// Appstore, and every other device gets Google Play.
        /// </summary>
        private static ConfigurationBuilder GetConfigurationBuilder()
        {
            if (DeviceManager.IsIOS)
            {
                return ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.AppleAppStore));
            }
            if (DeviceManager.IsAmazon)
            {
                return ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.AmazonAppStore));
            }
            return ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.GooglePlay));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Log("InAppManager.OnInitialized");
            // Storing the controller is what makes IsInitialized true and enables Purchase.
            _storeController = controller;

            _appleExtensions = extensions.GetExtension<IAppleExtensions>();
            _googlePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
            _transactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();

            // Introductory price JSON keyed by store-specific id. TryHandleSubscriptionOnInit
            // reads it for each product.
            var introductory_info_dict = _appleExtensions.GetIntroductoryPriceDictionary();
            // Reset before the loop so that only a product whose receipt shows an active
            // subscription turns it back on.
            IsSubscribed = false;
            Product[] products = _storeController.products.all;
            foreach (var p in products)
            {
                var product = new InAppData(p.definition.id, p);
                _inappProducts.Add(product);
                _appleExtensions.SetStorePromotionVisibility(p, AppleStorePromotionVisibility.Default);
                TryHandleSubscriptionOnInit(p, product, introductory_info_dict);
            }
            _inappProducts = _inappProducts.AsReadOnly().ToList();
            // Relies on Initialize having stored a callback. It is invoked without a null check.
            _onInitedCallback.Invoke(true);
            _onInitedCallback = null;
            if (!Application.isEditor)
            {
                LogProductDefinitions();
            }

            if (DeviceManager.IsIOS)
            {
                // Deferred iOS purchases are only logged by OnDeferred. They finish later through
                // ProcessPurchase or OnPurchaseFailed.
                _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
            }
        }

        /// <summary>
        /// Checks, in order, that a receipt exists, that the product is a subscription and that the
        /// receipt has the fields SubscriptionManager needs. Any failed check only logs.
        /// UpdateSubscription reuses it after initialization; it can set IsSubscribed true but
        /// never back to false.
        /// </summary>
        private void TryHandleSubscriptionOnInit(Product product, InAppData curData, Dictionary<string, string> introductory_info_dict)
        {
            if (product.receipt != null)
            {
                if (product.definition.type == ProductType.Subscription)
                {
                    if (CheckIfProductIsAvailableForSubscriptionManager(product.receipt))
                    {
                        string intro_json = null;
                        if (introductory_info_dict != null)
                        {
                            // intro_json stays null when the product has no introductory price
                            // entry.
                            introductory_info_dict.TryGetValue(product.definition.storeSpecificId, out intro_json);
                        }
                        var info = new SubscriptionManager(product, intro_json).getSubscriptionInfo();
                        DBG_LogSubscriptionInfoOnInit(info);
                        // An active subscription records its purchase date, stores the product id
                        // in the premium state and activates premium.
                        if (info.isSubscribed() == Result.True)
                        {
                            SubscriptionPurchasedDate = info.getPurchaseDate();
                            gameSession.PlayerProgress.PremiumState.subscriptionProduct = info.getProductId();
                            gameSession.PlayerProgress.PremiumState.SetActive(true);
                            Log("USER SUBSCRIBED : " + info.getProductId());
                            IsSubscribed = true;
                        }
                        // the verify call is required only for Amazon platform
                        if (DeviceManager.IsAmazon)
                        {
                            // Runs for every subscription receipt that passed the check, whether
                            // or not it is currently subscribed. The game template is found by
                            // catalog id.
                            var templ = gameSession.GameData.GetInAppProductTemplateByProductId(curData.GetID());
                            gameSession.InAppGameManager.VerifyPurchase(curData, new PurchaseInfo_Subscription(templ), false);
                        }
                    }
                    else
                    {
                        Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class. " + product.definition.id);
                    }
                }
                else
                {
                    Log("the product is not a subscription product " + product.definition.id);
                }
            }
            else
            {
                Log("the product should have a valid receipt " + product.definition.id);
            }
        }

        /// <summary>
        /// Every failure reason reports false to the init callback. Only three reasons get a
        /// specific message.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Log("InAppManager: Billing failed to initialize! " + error);
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Log("No products available for purchase!");
                    break;
            }
            _onInitedCallback.Invoke(false);
            _onInitedCallback = null;
        }

        public void Purchase(string productOrStoreId)
        {
            // The catalog id is tried first, then the store-specific id. If neither matches, an
            // exception is thrown.
            var product = _storeController.products.WithID(productOrStoreId) ?? _storeController.products.WithStoreSpecificID(productOrStoreId);

            if (product == null)
                throw new Exception("No product has id " + productOrStoreId);

            Purchase(product);
        }

        // re-reads the subscription state of a subscription product from its receipt (after a new subscription purchase)
        public void UpdateSubscription(string productOrStoreId)
        {
            var product = _storeController.products.WithID(productOrStoreId) ?? _storeController.products.WithStoreSpecificID(productOrStoreId);

            if (product == null)
                throw new Exception("No product has id " + productOrStoreId);

            // The InAppData built here is used only for this check and is not added to the product
            // list.
            TryHandleSubscriptionOnInit(product, new InAppData(product.definition.id, product), _appleExtensions.GetIntroductoryPriceDictionary());
        }

        void Purchase(Product product)
        {
            // Only one purchase at a time: a second call before ProcessPurchase or
            // OnPurchaseFailed runs throws.
            if (PurchaseInProgress)
                throw new Exception("Purchase process already started and not finished!");

            PurchaseInProgress = true;

            // Analytics records the attempt and its price before the store flow starts, so
            // cancelled purchases are counted too.
            AnalyticsEventManager.LogEvent(new PurchaseInitiatedEvent((float)product.metadata.localizedPrice));
            _storeController.InitiatePurchase(product);
        }

        // confirm pending transaction
        public void ConfirmPendingPurchase()
        {
            // Does nothing unless confirmation mode is on and a pending flag is set.
            if (!NeedConfirmationPurchase)
                return;

            if (!_isPendingPurchase)
                return;
            // The flag is cleared before confirming, so a repeated call does nothing.
            _isPendingPurchase = false;

            if (_lastPurchasedData != null)
            {
                _storeController.ConfirmPendingPurchase(_lastPurchasedData.Product);
            }
        }

        void OnPromotionalPurchase(Product item)
        {
            Log("Attempted promotional purchase: " + item.definition.id);
            InPromoPurchaseFlow = true;
            // Marks the promotional flow and lets the store continue the purchase immediately,
            // without waiting for game UI.
            _appleExtensions.ContinuePromotionalPurchases();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Any purchase, including a restored one, cancels the restore timer and ends the
            // in-progress state before the checks below.
            restoreTimer?.Dispose();
            PurchaseInProgress = false;
            DBG_LogInfoOnProcessPurchase(e);
            if (!skipProcessing)
            {
                // With no purchase callback, the transaction is confirmed and completed at once,
                // so the store has nothing left to redeliver.
                if (_onPurchaseResult == null)
                {
                    Debug.LogError("Purchased callback NULL!");
                    _storeController.ConfirmPendingPurchase(e.purchasedProduct);
                    return PurchaseProcessingResult.Complete;
                }

                // Matched through InAppData.Equals(Product), which compares definition ids.
                _lastPurchasedData = _inappProducts.Find(ip => ip.Equals(e.purchasedProduct));

                // A product absent from the list is confirmed and completed without reaching the
                // callback.
                if (_lastPurchasedData == null)
                {
                    Debug.LogError("_lastPurchasedData NULL!");
                    _storeController.ConfirmPendingPurchase(e.purchasedProduct);
                    return PurchaseProcessingResult.Complete;
                }

                LastTransactionId = e.purchasedProduct.transactionID;
                // Stamps the purchase time that GetPurchaseTime and GetPurchaseUnixTime report.
                _lastPurchasedData.purchaseTime = TimeMachine.Now();

                _onPurchaseResult?.InvokeSafe(true, _lastPurchasedData);
                InPromoPurchaseFlow = false;
            }
            skipProcessing = false;
            // Pending keeps the transaction open for ConfirmPendingPurchase, while Complete
            // finishes it now. Skipped purchases follow the same rule.
            return NeedConfirmationPurchase
                ? PurchaseProcessingResult.Pending
                : PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            PurchaseInProgress = false;
            DBG_LogPurchaseFailedInfo(item, r);

            // A failure after PurchaseWithoutProcessing only clears the flag. It logs no analytics
            // and does not call back.
            if (skipProcessing)
            {
                skipProcessing = false;
                return;
            }
            AnalyticsEventManager.LogEvent(new FailedPurchaseEvent(r.ToString()));
            // Cancellation and duplicate transactions show no popup. Every other reason shows the
            // connection popup unless the purchase came from a promotion.
            switch (r)
            {
                case PurchaseFailureReason.UserCancelled:
                case PurchaseFailureReason.DuplicateTransaction:
                    break;
                default:
                    if (!InPromoPurchaseFlow)
                        gameSession.FSM.State.ShowNoInternet(NoInternetEvent.PURCHASE_UNSUCCESSFULL_REASON);
                    break;
            }

            InPromoPurchaseFlow = false;
            // Found by catalog id. It can be null for an unknown product and is passed to the
            // callback as is.
            _lastPurchasedData = _inappProducts.Find(ip => ip.GetID() == item.definition.id);


            // A duplicate is reported as a successful purchase. Every other reason reports
            // failure.
            if (r == PurchaseFailureReason.DuplicateTransaction)
            {
                Log("Duplicate transaction detected, unlock this item");
                _onPurchaseResult.Invoke(true, _lastPurchasedData);
            }
            else
            {
                _onPurchaseResult.Invoke(false, _lastPurchasedData);
            }
        }

        private void OnDeferred(Product item)
        {
            Debug.Log("Purchase deferred: " + item.definition.id);
        }

        public bool NeedRestoreButton()
        {
            // True on Apple players and Windows Store players. Restore itself acts only on iOS.
            return (Application.platform == RuntimePlatform.IPhonePlayer ||
                   Application.platform == RuntimePlatform.OSXPlayer ||
                   Application.platform == RuntimePlatform.tvOS ||
                   Application.platform == RuntimePlatform.WSAPlayerX64 ||
                   Application.platform == RuntimePlatform.WSAPlayerX86 ||
                   Application.platform == RuntimePlatform.WSAPlayerARM);
        }

        public void Restore()
        {
            if (!DeviceManager.IsIOS)
                return;

            UIEventManager.OnEvent(new ShowBlockUIEvent(true));

            // If no purchase arrives, the blocking UI is lifted after 15 seconds. ProcessPurchase
            // disposes this timer.
            restoreTimer = Observable.Timer(TimeSpan.FromSeconds(15)).Subscribe(_l =>
            {
                UIEventManager.OnEvent(new ShowBlockUIEvent(false));
            });

            // Restored transactions come back one by one through ProcessPurchase.
            _appleExtensions.RestoreTransactions(null);
        }

        private bool CheckIfProductIsAvailableForSubscriptionManager(string receipt)
        {
            // The product should has a receipt, and it should contain enough information 
            var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
            // The receipt is the Unity IAP JSON wrapper. It needs both a Store and a Payload key.
            if (!receipt_wrapper.ContainsKey("Store") ||
                !receipt_wrapper.ContainsKey("Payload"))
            {
                Log("The product receipt does not contain enough information");
                return false;
            }
            var store = (string)receipt_wrapper["Store"];
            var payload = (string)receipt_wrapper["Payload"];

            if (payload != null)
            {
                // Apple, Amazon and Mac receipts are accepted as they are. Google Play needs the
                // nested check. Any other store, or a null payload, is rejected.
                switch (store)
                {
                    case "GooglePlay":
                        {
                            return CheckIfProductIsAvailableForSubscriptionManager_GP(payload);
                        }
                    case "AppleAppStore":
                    case "AmazonApps":
                    case "MacAppStore":
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
            return false;
        }

        private bool CheckIfProductIsAvailableForSubscriptionManager_GP(string payload)
        {
            // Decodes three nested JSON layers: the payload, then its json string, then that
            // string's developerPayload string. The last must hold both is_free_trial and
            // has_introductory_price_trial.
            var p_dictionary = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
            if (!p_dictionary.ContainsKey("json"))
            {
                Log("The product receipt does not contain enough information, the 'json' field is missing");
                return false;
            }
            var gp_json = (Dictionary<string, object>)MiniJson.JsonDecode((string)p_dictionary["json"]);
            if (gp_json == null || !gp_json.ContainsKey("developerPayload"))
            {
                Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                return false;
            }
            var developerPayloadJSON = (Dictionary<string, object>)MiniJson.JsonDecode((string)gp_json["developerPayload"]);

            if (developerPayloadJSON == null
                   || (!developerPayloadJSON.ContainsKey("is_free_trial")
                       || !developerPayloadJSON.ContainsKey("has_introductory_price_trial")))
            {
                Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                return false;
            }
            return true;
        }

        public List<IInAppData> GetProducts()
        {
            // Returns a new list, so changes made by the caller do not touch the internal product
            // list.
            return _inappProducts.OfType<IInAppData>().ToList();
        }

        public IInAppData GetProductWithID(string productId)
        {
            // Accepts a Uid, catalog id or store-specific id, and the first match in list order
            // wins. When nothing matches it logs an error and returns null.
            var d = _inappProducts.Find(p => p.Uid == productId || p.GetID() == productId || p.GetStoreID() == productId);
            if (d == null)
            {
                Debug.LogError("Incorrect productId: " + productId);
            }
            return d;
        }

        void LogProductDefinitions()
        {
        }

        void DBG_LogInfoOnProcessPurchase(PurchaseEventArgs e)
        {
        }

        void DBG_LogSubscriptionInfoOnInit(SubscriptionInfo info)
        {
        }

        void DBG_LogPurchaseFailedInfo(Product item, PurchaseFailureReason r)
        {
        }

        #region Log
        static void Log(string message)
        {
        }
        #endregion

        void PurchaseWithoutProcessing(Product p, string s)
        {
            // The flag makes the store callback for this purchase bypass the purchase result
            // callback. The purchase itself then follows the normal one-at-a-time path.
            skipProcessing = true;
            Purchase(p);
        }
    }
}
