/*
 * Popup offering dynamite packs. Initialize binds each offer model to the element view at the same
 * index. A purchase either runs a BuyDynamiteCommand and closes or, when the command reports
 * NotEnoughItems, opens the bundle bank instead.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Expeditions.UI.EnergyBank;
using UI.Bank.BundleBankUI;
using UI.Core.Popup;

namespace LoadableContent.Expeditions.UI.DynamiteBank
{
    public class DynamiteBankUI : ExpeditionsPopup
    {
        public List<DynamiteBankElementView> Elements = new List<DynamiteBankElementView>();

        public void Initialize(ExpeditionModel expeditionModel, List<DynamiteBankElementModel> models)
        {
            base.Initialize(expeditionModel);

            // Elements must hold at least models.Count views. The per-iteration model variable
            // gives each OnBuy its own offer.
            for (var i = 0; i < models.Count; i++)
            {
                var model = models[i];
                model.OnBuy = () =>
                {
                    PlayButtonSound();
                    OnBuy(model);
                };
                Elements[i].Initialize(model);
            }
        }

        private void OnBuy(DynamiteBankElementModel model)
        {
            var command = new BuyDynamiteCommand(model.Count, model.Price, _model, GameSession);
            var predicateResults = command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress);
            // On NotEnoughItems nothing is bought, and this popup stays open behind the bank.
            if (predicateResults.Any(r => r == RequirementCheckResult.NotEnoughItems))
            {
                ExpeditionsBundleBankUI.TryOpenBank(GameSession, _model);
                return;
            }
            GameSession.CommandProcessor.Execute(command);
            Close();
        }
    }
}
