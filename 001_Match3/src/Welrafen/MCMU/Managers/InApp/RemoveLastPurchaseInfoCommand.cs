using System.Collections.Generic;

namespace Welrafen.MCMU.Managers.InApp
{
    /// <summary>Forgets the kept purchase info once the store has answered for its product.</summary>
    public class RemoveLastPurchaseInfoCommand : CommandBase
    {
        private readonly PurchaseInfoBase _info;

        public RemoveLastPurchaseInfoCommand(PurchaseInfoBase info)
        {
            _info = info;
        }

        public override void Execute(GameSession gameSession)
        {
            if (gameSession.PlayerProgress.lastPurchaseInfos.Remove(_info.ProductId))
                gameSession.PlayerProgress.SavePlayerProgress();
        }

        public override string Serialize()
        {
            return $"CommandName: {GetType()}, ProductId: {_info.ProductId}";
        }

        protected override Dictionary<string, object> DoSerializeForCustomEvent()
        {
            return new Dictionary<string, object> { { "ProductId", _info.ProductId } };
        }
    }
}
