/*
 * Refills expedition energy to its maximum in exchange for a ruby price that the expedition model
 * computes. The precondition checks that the player holds that many rubies. Execute charges the
 * price, restores the energy and raises a UI event describing the change. The price is read from
 * the model in both the check and Execute rather than stored.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using Utils;

public class RestoreEnergyCommand : CommandBase
{
    private readonly ExpeditionModel _expeditionModel;
    private GameSession _gameSession;

    public RestoreEnergyCommand(ExpeditionModel expeditionModel, GameSession gameSession)
    {
        _gameSession = gameSession;
        _expeditionModel = expeditionModel;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() =>
                {
                    // Uses the session captured in the constructor instead of the playerProgress
                    // argument.
                    var pp = _gameSession.PlayerProgress;
                    var dict = new Dictionary<string, int> {{Constants.Items.Ruby, _expeditionModel.GetRestoreEnergyPrice()}};
                    return RequirementChecks.CheckEnoughItems(pp, dict, true);
                },
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        // Computed before Restore, since Restore changes the count it reads. With max 30 and count
        // 12, from is 18, the amount being refilled.
        int from = _expeditionModel.ExpeditionData.Energy.GetMax() - _expeditionModel.ExpeditionData.Energy.GetCount();
        int price = _expeditionModel.GetRestoreEnergyPrice();
        // The charge is a ruby reward with a negated price, applied before the energy changes.
        RewardHelper.ApplyReward(
            gameSession.PlayerProgress,
            gameSession.GetState(),            
            new Reward(RewardType.Item, Constants.Items.Ruby, -price), 0, "expedition_energy_restore"
        );
        _expeditionModel.ExpeditionData.Energy.Restore();
        // Unlike the energy purchase, the second value is the missing amount rather than a fixed
        // count. The third is the count after Restore.
        UIEventManager.OnEvent(new ItemCountChangedEvent(ExpeditionResource.Energy.ToString(), from, _expeditionModel.ExpeditionData.Energy.GetCount() , price, "expedition_energy_restore"));
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        // An empty dictionary, not null, so the analytics event is sent with no parameters.
        var customParams = new Dictionary<string, object>();

        return customParams;
    }
}
