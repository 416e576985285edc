/*
 * UI event carrying a reason string; the two static fields hold predefined reason keys for callers
 * to pass.
 */
using Events.UIEvents;

public class NoInternetEvent : UIEventBase
{
  public static string NO_INTERNET_REASON = "popup.no-internet.message";
  public static string PURCHASE_UNSUCCESSFULL_REASON = "billing.no_connection";
  public readonly string reason;

  public NoInternetEvent(string reason)
  {
    this.reason = reason;
  }
}
