using Match3;
using Utils;

// просьба оценить игру: после побед на уровнях, не чаще раза в период, пока игрок не оценил
public class RateAppState
{
    public const int MinLevel = 15;
    public const long ShowPeriodSeconds = 7 * 24 * 60 * 60;

    public bool Completed;
    public long LastShownSeconds;
    public int ShownCount;

    public bool CanShow(GameSession gameSession, Match3ContextBase context = null)
    {
        if (Completed)
            return false;
        if (gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex < MinLevel)
            return false;
        return LastShownSeconds == 0 || TimeMachine.NowUnixSeconds(true) - LastShownSeconds >= ShowPeriodSeconds;
    }

    public void OnShow(GameSession gameSession)
    {
        LastShownSeconds = TimeMachine.NowUnixSeconds(true);
        ShownCount++;
        gameSession.PlayerProgress.SavePlayerProgress();
    }
}
