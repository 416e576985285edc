/*
 * Grants a finished in-app purchase. On success, an InAppPurchaseCommand runs only if its fast
 * check passes against the game data and player progress. The purchase's success callback runs
 * whether or not the command ran. Failures are only logged as a warning.
 */
using UnityEngine;

namespace EventHandlers
{
    class InAppPurchaseHandler : EventHandler<InAppPurchaseFinishedEvent>
    {
        public override void Handle(GameSession gameSession, InAppPurchaseFinishedEvent e)
        {
            if (e.IsSuccess)
            {
                var cmd = new InAppPurchaseCommand(e.PurchaseInfo.InappTemplateId, e.PurchaseInfo.Payload);
                if (cmd.CheckFast(gameSession.GameData, gameSession.PlayerProgress))
                {
                    gameSession.CommandProcessor.Execute(cmd);
                }

                e.PurchaseInfo.OnPurchaseSucceed(gameSession);
            }
            else
            {
                Debug.LogWarning("InappPurchaseFinishedEvent result failed or canceled!");
            }
        }
    }
}
