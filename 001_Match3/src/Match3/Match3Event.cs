/*
 * Event payload types passed to Match3EventManager.OnEvent. Every event derives from an abstract
 * base whose constructor is protected, so only the subclasses can be created. Each subclass stores
 * its data in readonly fields set once in its constructor, and defeat, win and exit carry no data
 * at all. Listeners receive the base type and tell events apart by their runtime class.
 */
namespace Match3
{
  public abstract class Match3EventBase
  {
    protected Match3EventBase() { }
  }

  public class Match3Event_OnMoveMade : Match3EventBase
  {
    public readonly int Frame;
    public readonly Move Move;

    public Match3Event_OnMoveMade(int frame, Move move)
    {
      Frame = frame;
      Move = move;
    }
  }

  public class Match3Event_OnPredefeat : Match3EventBase
  {
    public readonly DefeatReason Reason;

    public Match3Event_OnPredefeat(DefeatReason reason)
    {
      Reason = reason;
    }
  }

  public class Match3Event_OnDefeat : Match3EventBase
  {
    public Match3Event_OnDefeat() { }
  }

  public class Match3Event_OnWin : Match3EventBase
  {
    public Match3Event_OnWin() { }
  }

  public class Match3Event_OnExit : Match3EventBase
  {
    public Match3Event_OnExit() { }
  }

  public class Match3Event_OnChipBonusCreated : Match3EventBase
  {
    public readonly ChipModelBase ChipModel;

    public Match3Event_OnChipBonusCreated(ChipModelBase chipModel)
    {
      ChipModel = chipModel;
    }
  }

  public class Match3Event_OnColorChipModelDestroyed : Match3EventBase
  {
    public readonly ChipModelBase ChipModel;

    public Match3Event_OnColorChipModelDestroyed(ChipModelBase chipModel)
    {
      ChipModel = chipModel;
    }
  }

  public class Match3Event_OnFieldScoreCollected : Match3EventBase
  {
    public readonly string Text;
    public readonly string Icon;

    public Match3Event_OnFieldScoreCollected(string text, string icon)
    {
      Text = text;
      Icon = icon;
    }
  }
}
