namespace Analytics.Events
{
    public class GameEvent : BaseEvent
    {
        public const string START_GAME = "GameEvent.START_GAME";

        public readonly ILevelStructure game;

        public GameEvent(string type, ILevelStructure game) : base(type)
        {
            this.game = game;
        }
    }
}
