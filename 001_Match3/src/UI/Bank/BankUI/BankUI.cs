/*
 * Builds the bank window model from store data. Initialize(bool) stores the promo flag and starts
 * in-app initialization; its callback builds the model from bank product templates and then runs
 * the base Initialize. Initialize(BankModel) skips the store and uses the given model directly.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.Managers.InApp.Data;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using UnityEngine;

namespace UI.Bank.BankUI
{
    public class BankUI : BankUIBase
    {
        private bool isPromo;

        public BankUI()
        {
        }

        public WindowUIBase Initialize(bool isPromo)
        {
            this.isPromo = isPromo;

            GameSession.InAppGameManager.StartInitialize(_ => CreateBankModel());

            return this;
        }

        public WindowUIBase Initialize(BankModel model)
        {
            this.model = model;
            return Initialize();
        }

        private void CreateBankModel()
        {
            List<InAppProductTemplate> inappTemplates = GameSession.GameData.GetInappProductTemplatesByType(InAppType.Bank);

            // With no bank templates the model field keeps its previous value, and Initialize
            // still runs.
            if (inappTemplates.Count > 0)
            {
                model = new BankModel
                {
                    Elements = new List<BankElementModel>()
                };

                for (int i = 0; i < inappTemplates.Count; i++)
                {
                    var template = inappTemplates[i];

                    // Products with no "ruby" reward are logged and left out of the window.
                    Reward reward = template.Rewards.FirstOrDefault(r => r.Id == "ruby");

                    if (reward == null)
                    {
                        Debug.LogError($"Ruby reward for productId {template.ProductId} not found");
                        continue;
                    }

                    IInAppData inappData = GameSession.InAppGameManager.GetProductById(inappTemplates[i].ProductId);

                    // A missing store product is logged but still listed, with the price text
                    // "N/A".
                    if (inappData == null)
                    {
                        Debug.LogError($"Store product with id {template.ProductId} not found");
                    }

                    BankElementModel newModel = new BankElementModel
                    {
                        IconId = template.Icon,
                        Value = reward.Count,
                        OfferType = template.OfferType,
                        PriceText = inappData == null ? "N/A" : inappData.GetPriceString(),
                        ProductId = inappTemplates[i].ProductId,
                        InappTemplateId = inappTemplates[i].Id
                    };

                    // Promo shows the normal amount crossed out beside double that amount, so a
                    // reward of 100 gives CrossedValue 100 and NewValue 200.
                    if (isPromo)
                    {
                        newModel.IsPromo = true;
                        newModel.CrossedValue = newModel.Value;
                        newModel.NewValue = newModel.Value * 2;
                    }

                    model.Elements.Add(newModel);
                }
            }

            Initialize();
        }
    }
}
