/*
 * Runs a command through the session's command processor that finishes every offer pack whose time
 * has run out.
 */
using Welrafen.MCMU.Managers;
using UnityEngine;

public static class OffersHelper
{
	public static void CheckAnyOfferExpired(GameSession gameSession)
	{
        FinishExpiredOfferPacksCommand command = new FinishExpiredOfferPacksCommand();
        gameSession.CommandProcessor.Execute(command);
    }
}
