/*
 * Records that the subscription promo window was shown by setting the premium state's promoShown
 * flag.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using UnityEngine;

public class PromoSubscriptionsWindowShownCommand : CommandBase
{
    public override void Execute(GameSession gameSession)
    {
        var premiumState = gameSession.PlayerProgress.PremiumState;
        premiumState.promoShown = true;
    }
}
