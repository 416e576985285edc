/*
 * Read-only view of an in-app product or purchase: IDs, title, price as text and number, currency,
 * transaction ID, purchase time as DateTime and Unix long, payload and subscription flag.
 */
using System;


namespace Welrafen.Managers.InApp.Data {

  public interface IInAppData {
    string GetID();
    string GetStoreID();
    string GetTitle();
    string GetPriceString();
    float GetPrice();
    string GetCurrency();
    string GetTransactionID();
    DateTime GetPurchaseTime();
    long GetPurchaseUnixTime();
    string GetPayLoad();
    bool IsSubscription();
  }
}
