/*
 * Popup offering energy packs, wired like the dynamite bank. Each offer model gets an OnBuy that
 * plays the button sound and calls OnBuy with that model, and then the view at the same index is
 * initialized.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UI.Bank.BundleBankUI;
using UI.Core.Popup;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.EnergyBank
{
    public class EnergyBankUI : ExpeditionsPopup
    {
        public List<EnergyBankElementView> Elements = new List<EnergyBankElementView>();

        public void Initialize(ExpeditionModel expeditionModel, List<EnergyBankElementModel> models)
        {
            base.Initialize(expeditionModel);

            // Elements needs at least models.Count entries.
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

        private void OnBuy(EnergyBankElementModel model)
        {
            var command = new BuyEnergyCommand(model.Count, model.Price, _model, GameSession);
            // Any NotEnoughItems result opens the bundle bank instead of buying and leaves this
            // popup open; otherwise the command executes and the popup closes.
            var predicateResults = command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress);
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
