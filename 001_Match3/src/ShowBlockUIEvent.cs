/*
 * UI event carrying a flag to show or hide the block UI.
 */
using Events.UIEvents;

public class ShowBlockUIEvent : UIEventBase
{
  public readonly bool Show;

  public ShowBlockUIEvent(bool show) => this.Show = show;
}
