/*
 * Base window for bank screens. It fills a fixed list of BankElement slots from a BankModel and
 * turns each slot's button into an in-app purchase. A subclass must assign model before
 * Initialize, because FillBank reads it at once. A successful purchase event outside the promo
 * purchase flow opens the thank-you window and closes this one.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.InApp;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UI.ThanksGivingUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Bank
{
    public class BankUIBase : WindowUIBase
    {
        /// <summary>
        /// Assigned by subclasses before Initialize; FillBank reads it without a null check.
        /// </summary>
        protected BankModel model;
        public List<BankElement> Elements = new List<BankElement>();

        public override WindowUIBase Initialize()
        {
            // The slots are filled before the base initialization runs.
            FillBank();
            
            return base.Initialize();
        }

        [Button]
        protected virtual void OnValidate()
        {
            // If any slot reference is lost, the list is rebuilt from GetComponent<BankElement> on
            // each child that GetTopChildren returns for the parent of the first non-null entry.
            // This needs at least one non-null entry, otherwise First throws.
            if (Elements.Any(element => element == null))
            {
                Elements = Elements.First(element => element != null)
                                    .transform
                                    .parent
                                    .GetTopChildren()
                                    .Select((transform1, i) => transform1.GetComponent<BankElement>())
                                    .ToList();
            }
        }

        private void FillBank()
        {
            // Elements is indexed in step with the model entries, so there must be at least as
            // many slots as entries. Slots past the last entry keep their earlier content.
            for (var i = 0; i < model.Elements.Count; i++)
            {
                var elementModel = model.Elements[i];
                var element = Elements[i];
                
                element.Set(elementModel.OfferType);
                element.SetPromo(elementModel.IsPromo);
                element.SetIcon(elementModel.IconId);
                
                // Only the texts of the variant made visible by SetPromo above are written.
                if (elementModel.IsPromo)
                {
                    element.NewValue.text = elementModel.NewValue.ToString();
                    element.CrosedValue.text = elementModel.CrossedValue.ToString();
                }
                else
                {
                    element.Value.text = elementModel.Value.ToString();   
                }
                
                element.Button.text = elementModel.PriceText;
                // The closure captures this iteration's elementModel, so each button buys its own
                // template.
                element.SetCallback(() =>
                                    {
                                        GameSession.FSM.State.PlayButtonSound();
                                        // When purchases are unavailable, the no-internet message
                                        // is shown and no purchase starts.
                                        if (!GameSession.DeviceManager.IsInAppPurchaseAvailable)
                                        {
                                            GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                                            return;
                                        }
                                        GameSession.InAppGameManager.Purchase(new PurchaseInfo_Bank(GameSession.GameData.GetInAppProductTemplate(elementModel.InappTemplateId), "default"));
                                    });
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            // Only a successful purchase made outside the promo purchase flow shows the thank-you
            // window and closes the bank.
            if (e is InAppPurchaseFinishedEvent eventData && eventData.IsSuccess && !GameSession.InAppGameManager.InPromoPurchaseFlow)
            {
                UiManager.GetOrCreateUi<ThanksGivingUI.ThanksGivingUI>(GameSession).Initialize().InstantShow();
                Close();
            }
        }
    }
}
