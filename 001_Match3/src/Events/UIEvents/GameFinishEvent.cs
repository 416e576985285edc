namespace Events.UIEvents
{
    // конец партии матч-3: "GameFinishEvent.WIN" или "GameFinishEvent.LOSS"
    public class GameFinishEvent : UIEventBase
    {
        public string Type { get; }

        public GameFinishEvent(string type)
        {
            Type = type;
        }
    }
}
