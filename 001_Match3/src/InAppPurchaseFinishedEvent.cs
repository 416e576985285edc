/*
 * UI event reporting a finished in-app purchase with its purchase info and success flag.
 */
using Welrafen.MCMU.Managers.InApp;
using Events.UIEvents;

public class InAppPurchaseFinishedEvent : UIEventBase
{
  public readonly PurchaseInfoBase PurchaseInfo;
  public readonly bool IsSuccess;

  public InAppPurchaseFinishedEvent(PurchaseInfoBase purchaseInfo, bool success)
  {
    this.PurchaseInfo = purchaseInfo;
    this.IsSuccess = success;
  }
}
