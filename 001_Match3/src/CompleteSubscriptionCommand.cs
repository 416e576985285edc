/*
 * Finalizes a subscription purchase. After a precondition confirms that the in-app template
 * exists, Execute grants the template's rewards and records the product id and payload on the
 * premium state. It then raises a UI event saying whether this was a new subscription or an
 * upgrade.
 */
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Welrafen.MCMU.PP;
using Events.UIEvents;
using UnityEngine;

public class CompleteSubscriptionCommand : CommandBase
{
    private readonly PurchaseInfo_Subscription purchaseInfo;
    
    public CompleteSubscriptionCommand(PurchaseInfo_Subscription purchaseInfo)
    {
        this.purchaseInfo = purchaseInfo;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() =>
            {
                return RequirementChecks.InAppProductExists(gameData, purchaseInfo.InappTemplateId);
            }, RequirementCheckFailureBehavior.Continue)
        };
    }
    
    public override void Execute(GameSession gameSession)
    {
        // Read before anything changes: true picks Upgrade for the UI event, false picks
        // Subscribe.
        bool isActive = gameSession.PlayerProgress.PremiumState.IsActive;
        Debug.Log("SUBSCRIPTION COMPLETED");
        
        var inAppProductTemplate = gameSession.GameData.GetInAppProductTemplate(purchaseInfo.InappTemplateId);
        
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), 
            inAppProductTemplate.Rewards, 0, "subscription");

        // The product id is stored on every platform except Amazon; the payload below is stored on
        // all platforms.
        if(!DeviceManager.IsAmazon)
            gameSession.PlayerProgress.PremiumState.subscriptionProduct = purchaseInfo.ProductId;

        gameSession.PlayerProgress.PremiumState.payload = purchaseInfo.Payload;

        UIEventManager.OnEvent(new SubscriptionChangedEvent(isActive ? SubscriptionChangedEvent.ChangeType.Upgrade : SubscriptionChangedEvent.ChangeType.Subscribe));
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()}, InAppTemplate: {purchaseInfo.InappTemplateId}";
    }


    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();

        // The analytics event gets the whole purchase info as JSON, while Serialize reports only
        // the template id.
        customParameters.Add("PurchaseInfo", JsonHelper.SerializeToString(purchaseInfo));
        return customParameters;
    }
}
