using Match3;

namespace Analytics.Events
{
    public class GameFinishedEvent : BaseEvent
    {
        public const string WIN = "GameFinishedEvent.WIN";
        public const string LOOSE = "GameFinishedEvent.LOOSE";
        public const string UNLOCK = "GameFinishedEvent.UNLOCK";

        public readonly Match3ContextBase match3Context;
        public readonly Match3GameResults results;

        public GameFinishedEvent(string type, Match3ContextBase match3Context, Match3GameResults results = null) : base(type)
        {
            this.match3Context = match3Context;
            this.results = results;
        }
    }
}
