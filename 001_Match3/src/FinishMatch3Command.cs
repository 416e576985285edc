/*
 * Applies the outcome of a finished match-3 game, and does nothing unless the player won. On a
 * win, it completes the current level in saga mode. It also refunds one life when the context
 * spends lives and infinite lives were not active. Finally, it adds score to each active
 * tournament that is not in its results flow.
 */
using Welrafen.MCMU.GD;
using LoadableContent.Tournament;
using Match3;

public class FinishMatch3Command : CommandBase
{
    private readonly Match3GameStatistics _gameStatistics;
    private readonly Match3ContextBase _match3Context;
    private readonly bool _startedWithExtraLife;
    private readonly bool _startedWithInfiniteLives;

    public FinishMatch3Command(Match3GameStatistics stats, Match3ContextBase match3Context, 
        bool startedWithExtraLife, bool startedWithInfiniteLives)
    {
        _gameStatistics = stats;
        _match3Context = match3Context;
        _startedWithExtraLife = startedWithExtraLife;
        _startedWithInfiniteLives = startedWithInfiniteLives;
    }

    public override void Execute( GameSession gameSession )
    {
        if (_gameStatistics.GameResultState == Match3GameResult.PlayerWin)
        {
            if (_match3Context.Type == Match3ContextType.Saga)
                gameSession.PlayerProgress.CompleteCurrentLevel();

            // StartMatch3Command takes one life when SpendLive is set, so this +1 means a normal
            // win costs no life.
            if (_match3Context.SpendLive && !_startedWithInfiniteLives)
                ApplyRewardForWin(gameSession);

            foreach (TournamentModel tournament in _match3Context.GetActiveContentModels<TournamentModel>())
            {
                // The delta is computed for every tournament but only added when the tournament is
                // not in its results flow state.
                var TOScoreDelta = TOHelper.GetTOScoreDelta(tournament, _gameStatistics);
                if (!tournament.IsResultsFlowState())
                {
                    tournament.AddScore(TOScoreDelta);
                    tournament.OnWin();
                }
            }
        }
    }

    private void ApplyRewardForWin(GameSession gameSession)
    {
        RewardHelper.ApplyReward(gameSession.PlayerProgress, gameSession.GetState(),
            new Reward(RewardType.Life, null, 1), 0, "match3_finish");
    }
}
