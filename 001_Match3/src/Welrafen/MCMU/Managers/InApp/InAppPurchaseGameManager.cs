/*
 * Runs in-app purchases from store initialization through the store callback to server receipt
 * verification, on top of an IIAPPurchaseManager created in the constructor. StartInitialize gives
 * OnInitialized and PurchaseProduct to that manager. Purchase saves a PurchaseInfoBase for
 * non-subscription products and starts the store flow. PurchaseProduct later finds that info again
 * by product ID, verifies successful purchases the user started, raises the finished event and
 * removes the saved info. VerifyPurchase builds a string dictionary from platform receipt data,
 * standard statistics and subscription extras and keeps the product in verifyingInAppData, where
 * the success closure reads it back to log analytics events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Analytics;
using Analytics.Events;
using Welrafen.Analytics;
using Welrafen.Helpers.JSON;
using Welrafen.Managers;
using Welrafen.Managers.InApp;
using Welrafen.Managers.InApp.Data;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using ConvertingOffer;
using Events.UIEvents;
using LoadableContent;
using LoadableContent.RegularOffer;
using Newtonsoft.Json;
using SelfOrderableEventChain.Entries;
using UnityEngine;
using UnityEngine.Purchasing.MiniJSON;
using Utils;

namespace Welrafen.MCMU.Managers.InApp
{
public class InAppPurchaseGameManager
{
    public enum ManagerState
    {
        NotInitialized,
        Initializing,
        Initialized
    };

    private ManagerState _state = ManagerState.NotInitialized;

    private IIAPPurchaseManager _iapmanager;

    private readonly GameSession gameSession;

    /// <summary>
    /// Holds only the callback passed by the call that started initialization, and OnInitialized
    /// clears it after either outcome, so it fires at most once.
    /// </summary>
    private Action<InAppPurchaseGameManager> onInitializedCallback;

    /// <summary>
    /// Shared between VerifyPurchase and the success closure built by OnVerifyReceiptSuccess. It is
    /// cleared after a verified purchase or when platform data cannot be built. A new verification
    /// started before the previous reply arrives replaces it.
    /// </summary>
    private InAppData verifyingInAppData;

    public bool IsInited => _state == ManagerState.Initialized;

    public bool InPromoPurchaseFlow => _iapmanager.InPromoPurchaseFlow;
    /// <summary>
    /// Subtracts from UtcNow, so SubscriptionPurchasedDate has to be in UTC for the span to be
    /// right; DateTime subtraction ignores Kind.
    /// </summary>
    public TimeSpan subscriptionAlreadyPurchasedTime => DateTime.UtcNow - _iapmanager.SubscriptionPurchasedDate;

    public InAppPurchaseGameManager(GameSession gs)
    {
        gameSession = gs;

        _iapmanager = new InAppManager(gs);
    }

    public void StartInitialize(Action<InAppPurchaseGameManager> callback = null)
    {
        // On standalone builds it returns without changing state or calling the callback, so
        // IsInited stays false and Purchase shows the no-internet screen.
        if (DeviceManager.IsStandalone)
            return;

        // While a first initialization is still running, a second caller gets its callback at once
        // and is not queued for the result.
        if (_state == ManagerState.Initialized || _state == ManagerState.Initializing)
        {
            callback.CallSafe(this);

            return;
        }

        onInitializedCallback = callback;

        _state = ManagerState.Initializing;
        Log("InAppPurchaseGameManager.StartInitialize " + _iapmanager.IsInitialized);
        // Initialize receives OnInitialized for the outcome and PurchaseProduct as the handler for
        // every purchase result the store reports.
        if (!_iapmanager.IsInitialized)
            _iapmanager.Initialize(false, OnInitialized, PurchaseProduct);
    }

    private void OnInitialized(bool result)
    {
        Log("InAppPurchaseGameManager.OnInitialized: " + result);

        if (result)
        {
            // State is set before the callback runs, so the callback already sees IsInited as
            // true.
            _state = ManagerState.Initialized;

            RefreshSubscriptionMetadata();

            onInitializedCallback.CallSafe(this);

            Log("PREMIUM ACTIVE : " + gameSession.PlayerProgress.PremiumState.IsActive + " ; IAP SUBSCRIBED : " + _iapmanager.IsSubscribed);
            // Saved premium that the store no longer reports as subscribed is cancelled through a
            // command. The check is skipped in the Unity Editor.
            if (!Application.isEditor && gameSession.PlayerProgress.PremiumState.IsActive &&
                !_iapmanager.IsSubscribed)
                CancelSubscription();
        }
        else
        {
            _state = ManagerState.NotInitialized;
        }

        // Cleared on both branches, so a failed start never fires an old callback. Because state
        // went back to NotInitialized, a retry takes the full initialization path again.
        onInitializedCallback = null;

        UIEventManager.OnEvent(new InAppManagerInitializedEvent(result));
    }

    /// <summary>
    /// Set true only by Purchase, just before the store call, and reset on every exit from
    /// PurchaseProduct. Store results that arrive without it are not sent for verification.
    /// </summary>
    private bool isPurchaseInitedByUser;

    private void PurchaseProduct(bool result, IInAppData purchased)
    {
        Log("InApp Purchased result " + result + " product: " + purchased.GetID());

        var purchaseResult = new PurchaseResult()
        {
            isSuccess = result,
            product = purchased
        };

        // Looked up by store product ID, the same key under which Purchase saved the info through
        // SaveLastPurchaseInfoCommand.
        gameSession.PlayerProgress.lastPurchaseInfos.TryGetValue(purchased.GetID(), out var info);

        if (info == null)
        {
            // Non-subscription results without saved info are dropped before any event is raised,
            // which leaves the UI block from Purchase in place.
            if (!purchased.IsSubscription())
            {
                Debug.LogError("PurchaseInfo wasn't sasved. Exiting purchase");
                isPurchaseInitedByUser = false;
                return;
            }

            Log("SUBSCRIPTION INFO NULL! CREATE NEW");
            // Purchase never saves info for subscriptions, so it is rebuilt here from the template
            // that matches the product ID.
            info = new PurchaseInfo_Subscription(gameSession.GameData.GetInAppProductTemplateByProductId(purchased.GetID()));
        }
        // VerifyPurchase only sends the request. OnPurchaseFlowFinished below runs right after it,
        // not when the server replies.
        if (result && isPurchaseInitedByUser)
        {
            VerifyPurchase(purchased, info, true);
        }
        Log("OnPurchaseFlowFinished!");
        OnPurchaseFlowFinished(info, purchaseResult);


        if (purchaseResult.isSuccess)
        {
            gameSession.PlayerProgress.ConvertingOfferState.OnAnySuccessPurchase();
        }

        // Removed after success and after failure alike, so the next purchase of the same product
        // starts from freshly saved info.
        RemoveLastPurchaseInfoCommand command = new RemoveLastPurchaseInfoCommand(info);
        gameSession.CommandProcessor.Execute(command);

        isPurchaseInitedByUser = false;
    }

    public void Purchase(PurchaseInfoBase info)
    {
        // Without initialized store state, nothing is bought and the no-internet screen is shown
        // instead.
        if (!IsInited)
        {
            gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
            return;
        }

        // In the Unity Editor, success is reported at once, with no store call, no saved info and
        // no verification.
        if (Application.isEditor)
        {
            OnPurchaseFlowFinished(info, new PurchaseResult()
            {
                isSuccess = true,
                product = GetProductById(info.ProductId)
            });

            gameSession.PlayerProgress.ConvertingOfferState.OnAnySuccessPurchase();

            return;
        }

        // Non-subscription info is saved so that PurchaseProduct can recover it when the store
        // answers.
        if (!_iapmanager.GetProductWithID(info.ProductId).IsSubscription())
        {
            gameSession.CommandProcessor.Execute(new SaveLastPurchaseInfoCommand(info));
        }
        else if (gameSession.PlayerProgress.PremiumState.IsActive)
        {
            // With premium already active, a subscription purchase becomes an update. The method
            // returns without blocking the UI or marking the purchase as user-started.
            _iapmanager.UpdateSubscription(info.ProductId);

            return;
        }

        isPurchaseInitedByUser = true;
        // The UI stays blocked until OnPurchaseFlowFinished sends the matching unblock event.
        UIEventManager.OnEvent(new ShowBlockUIEvent(true));
        _iapmanager.Purchase(info.ProductId);
    }

    private static void OnPurchaseFlowFinished(PurchaseInfoBase info, PurchaseResult result)
    {
        UIEventManager.OnEvent(new ShowBlockUIEvent(false));
        UIEventManager.OnEvent(new InAppPurchaseFinishedEvent(info, result.isSuccess));
    }

    public void VerifyPurchase(IInAppData purchased, PurchaseInfoBase info, bool isPurchase)
    {
        // The cast assumes the store returns InAppData instances; any other IInAppData
        // implementation throws InvalidCastException here.
        verifyingInAppData = (InAppData)purchased;
        // Must come before the platform step, because Verify_AddPlatformSpecificData parses
        // info.Payload.
        info.Payload = purchased.GetPayLoad();

        var pendingData = new Dictionary<string, string>();

        // When receipt data cannot be built, nothing is sent to the server and verifyingInAppData
        // is reset.
        if (!Verify_AddPlatformSpecificData(purchased, info, pendingData))
        {
            verifyingInAppData = null;

            return;
        }

        Verify_AddStandardData(purchased, info, isPurchase, pendingData);

        if (purchased.IsSubscription())
            Verify_AddSubscriptionData(pendingData);

        // OnVerifyReceiptSuccess(info) is invoked here to build a closure that captures this
        // purchase's info for the reply.
        GameServer.Instance.VerifyPurchasedInApp(pendingData, purchased.IsSubscription(), OnVerifyReceiptSuccess(info), OnVerifyReceiptError);
    }

    private void Verify_AddStandardData(IInAppData purchased, PurchaseInfoBase info, bool isPurchase, Dictionary<string, string> dict)
    {
        // Dictionary.Add throws on a repeated key, so each key may be added only once across the
        // three Verify_ helpers.
        dict.Add("userID", gameSession.PlayerProgress.UserID);
        dict.Add("sn", DeviceManager.OS);
        dict.Add("environment", Constants.RELEASE ? "prod" : "dev");
        dict.Add("app_version", Application.version);
        // Sent as the lowercase text "true" or "false".
        dict.Add("initial", isPurchase.ToString().ToLower());
        dict.Add("productID", JsonHelper.SerializeToString(info.productInfo));

        // price is the store price in hundredths and usd_rating is the template price times 10000;
        // for a price of 2.5, those are "250" and "25000". payload here is a random integer from 0
        // to 999999999, not the store payload.
        var statistic = new PurchaseStatistic
        {
            store_id = purchased.GetStoreID(),
            tier = "",
            price = Mathf.RoundToInt(purchased.GetPrice() * 100f).ToString(),
            currency = purchased.GetCurrency(),
            usd_rating = ((gameSession.GameData.GetInAppProductTemplateByProductId(purchased.GetID())
                .Price) * 10000f).ToString(),
            transaction_id = purchased.GetTransactionID(),
            transaction_time = purchased.GetPurchaseUnixTime().ToString(),
            payload = UnityEngine.Random.Range(0, 1000000000).ToString()
        };

        dict.Add("statistic", JsonHelper.SerializeToString(statistic));
    }

    private void Verify_AddSubscriptionData(Dictionary<string, string> dict)
    {
        dict.Add("appsflyerID", AppsFlyer.getAppsFlyerId());
        // The subscription price list is added only on iOS and Amazon.
        if (DeviceManager.IsIOS || DeviceManager.IsAmazon)
            dict.Add("prices", GetSubscriptionInAppsPriceData());
        if (DeviceManager.IsIOS)
        {
            // An advertiser ID is added only when the stored value is non-null.
            if (gameSession.PlayerProgress.idfa != null)
            {
                dict.Add("advertiserID", gameSession.PlayerProgress.idfa);
            }
        }

        if (DeviceManager.IsAndroid || DeviceManager.IsAmazon)
        {
            if (gameSession.PlayerProgress.gaid != null)
            {
                dict.Add("advertiserID", gameSession.PlayerProgress.gaid);
            }
        }
    }

    private bool Verify_AddPlatformSpecificData(IInAppData purchased, PurchaseInfoBase info,
        Dictionary<string, string> dict)
    {
        if (DeviceManager.IsAndroid)
        {
            // Android payloads are unwrapped in three JSON layers: info.Payload, then its
            // "Payload" string, then that string's "json" string, which holds purchaseToken. This
            // branch has no false return and relies on each layer being present.
            var wrapper1 = info.Payload.HashtableFromJson();
            string payload = (string)wrapper1["Payload"];

            var wrapper2 = payload.HashtableFromJson();
            string jsonValue = (string)wrapper2["json"];

            var wrapper3 = jsonValue.HashtableFromJson();


            var receiptData = new GooglePlayRecieptVerifyData
            {
                item = purchased.GetStoreID(),
                type = purchased.IsSubscription() ? GooglePlayRecieptVerifyData.Subscription : GooglePlayRecieptVerifyData.Product,
                token = (string)wrapper3["purchaseToken"]
            };


            // JsonUtility writes the public fields of the serializable struct, so item, type and
            // token become the keys of the data entry.
            dict.Add("data", JsonUtility.ToJson(receiptData));
        }
        else if (DeviceManager.IsAmazon)
        {
            var payload = info.Payload;

            // Each of the three Amazon checks logs its own message, receipt1 to receipt3, so a log
            // shows which layer failed.
            if (string.IsNullOrEmpty(payload))
            {
                Debug.LogError("Can't parse product receipt1");
                return false;
            }

            AmazonPaymentReceipt receipt = JsonUtility.FromJson<AmazonPaymentReceipt>(payload);

            if (receipt == null || string.IsNullOrEmpty(receipt.Payload))
            {
                Debug.LogError("Can't parse product receipt2");
                return false;
            }

            // PayloadWrapper parses receipt.Payload again on every access, so it is read once into
            // a local.
            AmazonPaymentReceipt.PayloadJson json = receipt.PayloadWrapper;

            if (json == null || string.IsNullOrEmpty(json.receiptId) || string.IsNullOrEmpty(json.userId))
            {
                Debug.LogError("Can't parse product receipt3");
                return false;
            }

            var receiptData = new AmazonVerificationData
            {
                userID = json.userId,
                receiptID = json.receiptId
            };
            dict.Add("data", JsonUtility.ToJson(receiptData));
            Log("userID: '" + receiptData.userID + "', receiptID: '" + receiptData.receiptID + "'");
        }
        else if (DeviceManager.IsIOS)
        {
            var receiptData = new IOSRecieptVerifyData();

            // iOS subscriptions without a store payload fall back to the payload kept in the saved
            // premium state.
            if (purchased.IsSubscription() && string.IsNullOrEmpty(info.Payload))
                info.Payload = gameSession.PlayerProgress.PremiumState.payload;

            if (string.IsNullOrEmpty(info.Payload))
            {
                Debug.LogError("Payload is empty!");
                return false;
            }

            var appstoreDetails = info.Payload.Deserialize<IOSAppstoreDetails>();


            receiptData.storeID = purchased.GetStoreID();
            receiptData.transactionID = appstoreDetails.TransactionID;
            receiptData.transactionReceipt = appstoreDetails.Payload;

            dict.Add("data", JsonUtility.ToJson(receiptData));
        }

        // Platforms matching none of the branches still return true and send the request without a
        // data entry.
        return true;
    }

    private void RefreshSubscriptionMetadata()
    {
        // Runs only on iOS devices, outside the Editor, while the store reports an active
        // subscription. It sends method "refresh" with the current subscription prices.
        if (DeviceManager.IsIOS && !Application.isEditor && _iapmanager.IsSubscribed)
        {
            var piData = new Dictionary<string, string>
            {
                { "userID", gameSession.PlayerProgress.UserID },
                { "sn", DeviceManager.OS },
                { "method", "refresh" },
                { "prices", GetSubscriptionInAppsPriceData() }
            };
            GameServer.Instance.RefreshSubscriptionMetadata(piData);
        }
    }

    private void OnVerifyReceiptError(ServerErrorResponce error)
    {
        Debug.LogError("in-app validation error! " + error.Error);

        // Only an expired subscription triggers cancellation; every other error is only logged.
        if (error.Status == ServerErrorResponce.SubscriptionExpired)
            CancelSubscription();
    }

    private void CancelSubscription()
    {
        CancelSubscriptionCommand command = new CancelSubscriptionCommand();
        gameSession.CommandProcessor.Execute(command);
    }

    private Action<ServerResponce> OnVerifyReceiptSuccess(PurchaseInfoBase info)
    {
        return response =>
        {
            Log($"VERIFY RESULT: '{response}'");

            var status = GetVerifyStatusFromResponse(response);

            // A status of "expired" goes through the error path and cancels the subscription. Any
            // other non-"ok" status is logged as a validation error. Neither path clears
            // verifyingInAppData.
            if (status != "ok")
            {
                if (status == "expired")
                    OnVerifyReceiptError(new ServerErrorResponce(ServerErrorResponce.SubscriptionExpired,
                        "Subscription expired"));
                else
                    OnVerifyReceiptError(new ServerErrorResponce(ServerErrorResponce.VerificationError,
                        "Validation error"));
            }
            else
            {
                // Without a product being verified there is nothing to record, so the reply is
                // ignored.
                if (verifyingInAppData == null)
                    return;
                OnPurchaseVerified(response, info);
                verifyingInAppData = null;
            }
        };
    }

    private string GetVerifyStatusFromResponse(ServerResponce response)
    {
        // Outside Amazon, the entire response text is the status. On Amazon, a non-empty response
        // is parsed and its status field is used.
        string result = response.ToString();

        if (DeviceManager.IsAmazon && !string.IsNullOrEmpty(result))
        {
            var amazonResponse = response.ToObject<AmazonVerificationResponse>();

            result = amazonResponse.status;
        }

        return result;
    }

    private void OnPurchaseVerified(ServerResponce response, PurchaseInfoBase info)
    {
        if (verifyingInAppData.IsSubscription())
        {
            // For subscriptions, only Amazon needs handling: the term SKU from the reply is stored
            // in the premium state.
            if (DeviceManager.IsAmazon)
            {
                var amazonResponse = response.ToObject<AmazonVerificationResponse>();

                var subscriptionProduct = amazonResponse.response.termSku;
                gameSession.PlayerProgress.PremiumState.subscriptionProduct = subscriptionProduct;
            }
        }
        else
        {
            var product = verifyingInAppData.Product;

            // The analytics event pairs the template price with the local store price rounded to
            // two decimals, and uses the short date of the purchase.
            AnalyticsEventManager.LogEvent(new SuccessfullPurchaseEvent(
                gameSession.GameData.GetInAppProductTemplateByProductId(product.definition.id)
                    .Price,
                (float)Math.Round(product.metadata.localizedPrice, 2),
                product.metadata.isoCurrencyCode, product.definition.storeSpecificId,
                product.transactionID, verifyingInAppData.GetPurchaseTime().ToShortDateString())
            );

            // The first amount is the local price when the currency is USD and the template price
            // otherwise; a local price of 0.99 USD gives 0.99, while a purchase in EUR uses the
            // template price.
            gameSession.BGSEventDispatcher.DispatchEvent(new BillingEvent
            ("BillingEvent.SUCCEED",
                product.metadata.isoCurrencyCode == "USD"
                    ? (float)Math.Round(product.metadata.localizedPrice, 2)
                    : gameSession.GameData
                        .GetInAppProductTemplateByProductId(product.definition.id)
                        .Price,
                (float)Math.Round(product.metadata.localizedPrice, 2),
                product.metadata.isoCurrencyCode, product.definition.storeSpecificId,
                product.transactionID, verifyingInAppData.GetPurchaseUnixTime())
            );

            // info may be null here, in which case the mode is passed as null.
            gameSession.BGSEventDispatcher.DispatchEvent(new BankEvent(info?.Mode, "SUCCESS",
                gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex,
                product.definition.id));
        }
    }

    private string GetSubscriptionInAppsPriceData()
    {
        var subscriptionTemplates = gameSession.GameData.GetInappProductTemplatesByType(InAppType.Subscription);

        List<PriceData> priceData = new List<PriceData>();
        foreach (var st in subscriptionTemplates)
        {
            // Templates with no matching store product are left out of the list.
            var iapData = gameSession.InAppGameManager.GetProductById(st.AppPID);
            if (iapData != null)
            {
                var data = new PriceData
                {
                    productID = st.AppPID,
                    price = iapData.GetPrice(),
                    currency = iapData.GetCurrency()
                };

                if (DeviceManager.IsAmazon)
                {
                    // Amazon reports the store ID in place of the template product ID.
                    data.productID = iapData.GetStoreID();
                }

                priceData.Add(data);
            }
        }

        // The list is serialized to JSON, encoded as UTF-8, then as Base64 text.
        return Convert.ToBase64String(
            Encoding.UTF8.GetBytes(JsonHelper.SerializeToString(priceData)));
    }

    public void Dispose()
    {
        // After this, every member that goes through _iapmanager throws a NullReferenceException.
        _iapmanager = null;
    }

    public void Restore()
    {
        _iapmanager.Restore();
    }

    public IInAppData GetProductById(string productId)
    {
        return _iapmanager.GetProductWithID(productId);
    }

    public string GetPrice(InAppProductTemplate template)
    {
        return gameSession.InAppGameManager.GetProductById(template.AppPID).GetPriceString();
    }

    public string GetCurrencySymbol()
    {
        // Returns the currency value of the first store product, or "$" before the store is
        // initialized.
        return _iapmanager.IsInitialized ? _iapmanager.GetProducts().FirstOrDefault().GetCurrency() : "$";
    }

    private static void Log(string message)
    {
    }
}

/// <summary>
/// Sent as the data entry for Android verification; Product and Subscription are the two allowed
/// values of type.
/// </summary>
[Serializable]
public struct GooglePlayRecieptVerifyData
{
    public const string Product = "products";
    public const string Subscription = "subscriptions";
    
    public string item;
    public string type;
    public string token;

    public override string ToString()
    {
        return string.Format("ValidateReceiptData itemId:{0}, type:{1}, token:{2}", item, type, token);
    }
}

[Serializable]
public struct IOSRecieptVerifyData
{
    public string storeID;
    public string transactionID;
    public string transactionReceipt;

    public override string ToString()
    {
        return string.Format("ValidateReceiptData receipt:{0}", transactionReceipt);
    }
}

/// <summary>
/// Read from the verification reply on Amazon: status decides the outcome and response.termSku is
/// stored for subscriptions.
/// </summary>
public class AmazonVerificationResponse
{
    public string status;
    public InfoWrapper response;

    public class InfoWrapper
    {
        public string productId;
        public string term;
        public string termSku;
    }
}

/// <summary>
/// Parsed from info.Payload on Amazon; Payload holds a second JSON document with receiptId and
/// userId.
/// </summary>
public class AmazonPaymentReceipt
{
    public string Store;
    public string TransactionID;
    public string Payload;

    public PayloadJson PayloadWrapper => JsonUtility.FromJson<PayloadJson>(Payload);

    public class PayloadJson
    {
        public string receiptId;
        public string userId;
        public bool isSandbox;
    }
}

[Serializable]
public abstract class PurchaseInfoBase
{
    /// <summary>
    /// Created for every instance, even when the template is null, so subclasses can always write
    /// to it.
    /// </summary>
    public readonly InAppProductStatisticInfo productInfo = new InAppProductStatisticInfo();

    public readonly string InappTemplateId;
    public readonly string ProductId;
    public readonly string Mode;

    public string Payload;
    public InAppType InAppType;

    protected PurchaseInfoBase(InAppProductTemplate template, string mode)
    {
        // With a null template, every field set below stays unset, including Mode, even when a
        // mode was passed.
        if (template == null)
            return;

        InappTemplateId = template.Id;
        ProductId = template.AppPID;
        InAppType = template.Type;

        Mode = mode;

        productInfo.item = template.Id;

        // The ruby and reward values come from the template's reward helpers and go into the
        // purchase statistics.
        productInfo.ruby = template.RewardRuby();
        productInfo.value = template.RewardValue();
    }
    public virtual void OnPurchaseSucceed(GameSession gs)
    {
    }
}

[Serializable]
public class PurchaseInfo_Bank : PurchaseInfoBase
{
    public PurchaseInfo_Bank(InAppProductTemplate template, string mode) : base(template, mode)
    {
        // Mode "default" is recorded as bank; any other mode, including null, is recorded as
        // expedition_bank.
        productInfo.category = mode == "default"
            ? InAppProductStatisticInfo.BANK
            : InAppProductStatisticInfo.EXPEDITION_BANK;
    }

    public override void OnPurchaseSucceed(GameSession gs)
    {
        // On success, completes the bank purchase through a command keyed by the template ID.
        CompleteBankPurchaseCommand command = new CompleteBankPurchaseCommand(InappTemplateId);
        gs.CommandProcessor.Execute(command);
    }
}

[Serializable]
public class PurchaseInfo_ConvertingOffer : PurchaseInfoBase
{
    public readonly string ConvertingOfferId;

    public PurchaseInfo_ConvertingOffer(InAppProductTemplate template, ConvertingOfferTemplate offerTemplate) : base(template, "default")
    {
        // Both templates are needed; if either is null the offer ID stays null and the category
        // stays unset.
        if (template == null || offerTemplate == null) return;

        ConvertingOfferId = offerTemplate.id;
        productInfo.category = InAppProductStatisticInfo.OFFER;
        productInfo.discount = offerTemplate.salePercent;
    }

    public override void OnPurchaseSucceed(GameSession gs)
    {
        gs.PlayerProgress.ConvertingOfferState.OnOfferPurchased(ConvertingOfferId);
    }
}

public class PurchaseInfoRegularOffer : PurchaseInfoBase
{
    /// <summary>
    /// JsonIgnore keeps this delegate out of JSON, so an instance rebuilt from JSON has no callback
    /// and takes the fallback in OnPurchaseSucceed.
    /// </summary>
    [JsonIgnore] private readonly Action _callback;

    public readonly string OfferID;
    public readonly string Category;

    public readonly int Discount;

    public PurchaseInfoRegularOffer(InAppProductTemplate template, RegularOfferModel model, IOffer offer)
        : base(template, "default")
    {
        if (template != null && model != null)
        {
            OfferID = model.ID;
            Category = InAppProductStatisticInfo.RO;
            Discount = offer.GetDiscount();

            _callback = () => { model.Reward(offer); };

            productInfo.item = model.ID;
            productInfo.segment = $"{model.Block.ID}_{model.Group.ID}";
            productInfo.position = offer.ID;
        }

        // Written after the branch, so without a template and model the category is null and the
        // discount is 0.
        productInfo.category = Category;
        productInfo.discount = Discount;
    }

    public override void OnPurchaseSucceed(GameSession gs)
    {
        // When the model and offer captured at construction are present, the model's own reward is
        // the whole success path.
        if (_callback != null)
        {
            _callback();
            return;
        }

        // Fallback path: apply the template rewards, finish the regular_offer data for this offer
        // if it exists, save progress, then resume the event chain, in that order.
        var offerTemplate = gs.GameData.GetInAppProductTemplate(InappTemplateId);
        
        RewardHelper.ApplyRewards(gs.PlayerProgress, gs, offerTemplate.Rewards, 0, OfferID);
        
        gs.PlayerProgress.GetLCData("regular_offer", OfferID)?.Finish(OfferFinishReason.Applied);
        
        gs.PlayerProgress.SavePlayerProgress(false);

        gs.EventChainManager.ResumeChain(new RegularOfferChainResumer());
    }
}

[Serializable]
public class PurchaseInfo_Subscription : PurchaseInfoBase
{
    public PurchaseInfo_Subscription(InAppProductTemplate template) : base(template, "default")
    {
        productInfo.category = InAppProductStatisticInfo.SUBSCRIPTION;
    }

    public override void OnPurchaseSucceed(GameSession gs)
    {
        // Completion is handled by a command that receives this purchase info.
        CompleteSubscriptionCommand command = new CompleteSubscriptionCommand(this);
        gs.CommandProcessor.Execute(command);
    }
}

public class PurchaseResult
{
    public bool isSuccess;
    public IInAppData product;

    private int _ResponceCode = -1;
}

public class BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

/// <summary>
/// Serialized into the statistic entry of the verification data; every value, including numbers, is
/// sent as a string.
/// </summary>
public class PurchaseStatistic
{
    public string store_id;
    public string tier;
    public string price;
    public string currency;
    public string usd_rating;
    public string transaction_id;
    public string transaction_time;
    public string payload;
}

/// <summary>
/// Serialized as a list into the Base64 prices value for subscription requests.
/// </summary>
[Serializable]
public class PriceData
{
    public string productID;
    public float price;
    public string currency;
}
}
