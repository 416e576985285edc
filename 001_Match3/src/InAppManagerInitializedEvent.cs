/*
 * UI event telling whether the in-app manager initialized successfully.
 */
using Events.UIEvents;

public class InAppManagerInitializedEvent : UIEventBase
{
  public readonly bool IsSuccess;

  public InAppManagerInitializedEvent(bool isSuccess) => this.IsSuccess = isSuccess;
}
