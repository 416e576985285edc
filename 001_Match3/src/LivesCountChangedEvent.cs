/*
 * UI event carrying the change in lives count as Delta.
 */
using Events.UIEvents;

public class LivesCountChangedEvent : UIEventBase
{
  public readonly int Delta;

  public LivesCountChangedEvent(int delta) => this.Delta = delta;
}
