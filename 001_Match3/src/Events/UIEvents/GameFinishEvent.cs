// A match-3 game ended ("GameFinishEvent.WIN" or "GameFinishEvent.LOSS").
namespace Events.UIEvents
{
    public class GameFinishEvent : UIEventBase
    {
        public readonly string Type;

        public GameFinishEvent(string type)
        {
            Type = type;
        }
    }
}
