/*
 * Carries leaderboard data with the winning place and score to OpenTournamentLeaderboardUIHander;
 * the constructor takes the place before the score.
 */
using Offers;

namespace Events.UIEvents.Tournaments
{
    public class OpenTournamentLeaderboardUIEvent : UIEventBase
    {
        public OpenTournamentLeaderboardUIEvent(LeaderBoardData data, int winPlace, int winScore)
        {
            Data = data;
            WinPlace = winPlace;
            WinScore = winScore;
        }

        public LeaderBoardData Data { get; }

        public int WinPlace;
        public int WinScore;
    }
}
