using LoadableContent.Tournament;

namespace Analytics.Events
{
    public class TOEvent : BaseActionEvent
    {
        public readonly TournamentData Data;

        public TOEvent(string actionType, int level, TournamentData data) : base(actionType, level, "")
        {
            Data = data;
        }
    }
}
