/*
 * UI event requesting the rate-app dialogue, with a from-story flag and a callback.
 */
using System;
using Events.UIEvents;

public class OpenRateAppDialogueEvent : UIEventBase
{
  public readonly bool IsFromStory;
  public readonly Action Callback;

  public OpenRateAppDialogueEvent(bool isFromStory, Action callback)
  {
    this.IsFromStory = isFromStory;
    this.Callback = callback;
  }
}
