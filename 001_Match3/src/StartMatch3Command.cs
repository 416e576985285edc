/*
 * Charges the cost of starting a match-3 game: the selected start boosters and, when the context
 * spends lives, one life. Preconditions check that the player owns the boosters and, only in that
 * case, has a life.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Match3;
using Utils;

public class StartMatch3Command : CommandBase
{
    private readonly List<StartBooster> _selectedBoosters;
    private readonly Match3ContextBase _match3Context;
    private readonly GameSession _gameSession;

    #region Data

    public StartMatch3Command(GameSession gameSession, List<StartBooster> selectedBoosters, 
        Match3ContextBase match3Context)
    {
        this._selectedBoosters = selectedBoosters;
        _match3Context = match3Context;
        _gameSession = gameSession;
    }

    #endregion

    #region Logic

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        var preconditions = new List<RequirementCheck>
        {
            new RequirementCheck(() =>
            {
                return RequirementChecks.CheckEnoughItemsBooster(_gameSession, _selectedBoosters, _match3Context);
            }, RequirementCheckFailureBehavior.Continue),
        };

        if (_match3Context.SpendLive)
        {
            preconditions.Add(new RequirementCheck(
                () => RequirementChecks.CheckLifeExists(_match3Context.GetLivesState().LivesState),
                RequirementCheckFailureBehavior.Continue));
        }

        return preconditions;
    }
    public override void Execute(GameSession gameSession)
    {
        // Invoked before the level-editor check, so start callbacks fire even in the editor, where
        // no cost is charged.
        _match3Context.OnStartMatch3Command.Invoke();
        if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            return;

        // Each price entry maps an item id to a count and becomes a negative item reward. For
        // example, one bomb and one rainbow with SpendLive set give three rewards of -1, applied
        // in one call.
        var rewards = StartBoostersInfo
            .GetBoostersPrice(gameSession, _selectedBoosters, _match3Context.CanShowBoostersTutorial)
            .Select(p => new Reward(RewardType.Item, p.Key, -p.Value)).ToList();
        if (_match3Context.SpendLive)
            rewards.Add(new Reward(RewardType.Life, null, -1));
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), rewards, 0, "match3_start");
    }

    #endregion
}
