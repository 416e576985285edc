/*
 * Store purchase contract: Initialize takes a confirmation flag and callbacks for the
 * initialization result and for each purchase outcome, with IsInitialized and PurchaseInProgress
 * reporting state around purchases, restores and product queries.
 */
using System;
using System.Collections.Generic;
using Welrafen.Managers.InApp.Data;


namespace Welrafen.Managers.InApp {
  public interface IIAPPurchaseManager {

    /// <summary>
    /// The purchase callback receives a bool together with the IInAppData of the product involved.
    /// </summary>
    void Initialize(bool needConfirmation, Action<bool> initializedCallback, Action<bool, IInAppData> purchasedCallback);

    void Purchase(string productOrStoreId);

    void UpdateSubscription(string productOrStoreId);

    void Restore();

    void ConfirmPendingPurchase();

    List<IInAppData> GetProducts();

    IInAppData GetProductWithID(string productId);

    string LastTransactionId { get; }

    bool NeedConfirmationPurchase { get; set; }

    bool NeedRestoreButton();

    bool PurchaseInProgress { get; }
    bool IsInitialized { get; }
    bool InPromoPurchaseFlow { get; }

    /// <summary>
    /// IsSubscribed and SubscriptionPurchasedDate expose subscription status alongside
    /// UpdateSubscription.
    /// </summary>
    bool IsSubscribed {get; }
    
    DateTime SubscriptionPurchasedDate { get; }
  }
}
