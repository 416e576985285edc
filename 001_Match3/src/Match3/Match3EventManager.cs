/*
 * Broadcasts events to whatever handlers are attached to one static delegate, and silently drops
 * them when none are attached.
 */
using System;

namespace Match3
{
  public static class Match3EventManager
  {
    public static Action<Match3EventBase> OnEventAction;

    public static void OnEvent(Match3EventBase ev)
    {
      if (OnEventAction != null)
      {
        OnEventAction(ev);
      }
    }
  }
}
