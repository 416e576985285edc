using Utils;

// предложение стартового бустера после нескольких неудачных попыток подряд
public class StartBoosterSuggest
{
    public const int StartsToSuggest = 2;
    public const long PauseSeconds = 24 * 60 * 60;

    public int StartsWithoutWin;
    public long PausedUntilSeconds;

    public void OnLevelStart(PlayerProgress playerProgress)
    {
        StartsWithoutWin++;
    }

    public void OnWin(PlayerProgress playerProgress)
    {
        StartsWithoutWin = 0;
    }

    public void Reset(PlayerProgress playerProgress)
    {
        StartsWithoutWin = 0;
    }

    public void Pause(PlayerProgress playerProgress)
    {
        PausedUntilSeconds = TimeMachine.NowUnixSeconds(true) + PauseSeconds;
    }

    public bool CanShow(LivesState livesState)
    {
        return StartsWithoutWin >= StartsToSuggest
               && TimeMachine.NowUnixSeconds(true) >= PausedUntilSeconds
               && livesState.HasAny();
    }
}
