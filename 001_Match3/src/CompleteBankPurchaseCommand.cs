/*
 * Grants the rewards of a bank in-app product template under the source "bank", charging nothing.
 * The precondition checks only that the template exists; because CommandProcessor rejects any
 * non-Ok result, a missing template still blocks Execute. It records no payment statistics.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;

public class CompleteBankPurchaseCommand : CommandBase
{
    private readonly string _inAppTemplateId;

    public CompleteBankPurchaseCommand(string inAppTemplateId)
    {
        _inAppTemplateId = inAppTemplateId;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
        PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() => RequirementChecks.InAppProductExists(gameData, _inAppTemplateId),
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        // The template is fetched again here rather than cached from the precondition.
        var purchase = gameSession.GameData.GetInAppProductTemplate(_inAppTemplateId);
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), purchase.Rewards, 0, "bank");
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()}, InAppTemplate: {_inAppTemplateId}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParams = new Dictionary<string, object>();
        customParams.Add("InAppTemplate", _inAppTemplateId);

        return customParams;
    }
}
