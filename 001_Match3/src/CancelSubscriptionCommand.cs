/*
 * Marks the player's premium subscription inactive by switching off the premium state in progress.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using UnityEngine;

public class CancelSubscriptionCommand : CommandBase
{
    public override void Execute(GameSession gameSession)
    {
        var premiumState = gameSession.PlayerProgress.PremiumState;
        premiumState.SetActive(false);
    }
}
