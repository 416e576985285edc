using System.Collections.Generic;

namespace Welrafen.MCMU.Managers.InApp
{
    /// <summary>Keeps what a purchase being made is for (by product id), so that the store's answer can be applied after a restart.</summary>
    public class SaveLastPurchaseInfoCommand : CommandBase
    {
        private readonly PurchaseInfoBase _info;

        public SaveLastPurchaseInfoCommand(PurchaseInfoBase info)
        {
            _info = info;
        }

        public override void Execute(GameSession gameSession)
        {
            gameSession.PlayerProgress.lastPurchaseInfos[_info.ProductId] = _info;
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
