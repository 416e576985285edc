/*
 * An expedition popup that offers one trick or start booster for sale, showing its localized name,
 * description, sprite and the price of its shop offer. Both public Initialize overloads reduce
 * their template to an item id, a shop offer id, a description key and a sprite. The private
 * overload then stores the offer and an optional close callback. On Buy, the offer's preconditions
 * are checked. A shortage of items logs a bank-show analytics event and opens the expedition bank,
 * leaving this popup open; otherwise the purchase command runs and the popup closes. The stored
 * callback runs after the popup closes, whether or not anything was bought.
 */
using System;
using Analytics.Events;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using LoadableContent.Expeditions;
using Match3;
using UI.Bank.BundleBankUI;
using UI.Core.Popup;
using UI.ExitLevelUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BoostersUI
{
    public class ExpeditionsBuyBoostersUI : ExpeditionsPopup
    {
        public TMPro.TextMeshProUGUI Header;
        public TMPro.TextMeshProUGUI PriceButtonLocalizer;
        public TMPro.TextMeshProUGUI Description;
        public Image img_booster;

        [SerializeField] private Sprite sprite_spoon;
        [SerializeField] private Sprite sprite_bombAndCross;
        [SerializeField] private Sprite sprite_rainbow;
        [SerializeField] private Sprite sprite_rainbowAndBlast;

        /// <summary>
        /// Replaced on each Initialize, including with null when no callback is given; OnClosed
        /// invokes it through CallSafe.
        /// </summary>
        private Action closedCallback;

        /// <summary>
        /// Set by Initialize and cleared in OnDisable; OnClickBuy reads it, so the popup must be
        /// initialized before each showing.
        /// </summary>
        private ShopOfferTemplate _offerTemplate;

        public void Initialize(ExpeditionModel model, TrickTemplate trickTemplate, Action closedCallback = null)
        {
            // Tricks always use the spoon sprite and take their shop offer from ShopOfferId.
            Initialize(model, trickTemplate.ItemId, trickTemplate.ShopOfferId, trickTemplate.Description, sprite_spoon, closedCallback);
        }
        
        public void Initialize(ExpeditionModel model, StartBoosterTemplate boosterTemplate, Action closedCallback = null)
        {
            // A booster type outside the three cases leaves the sprite null, and that null is
            // assigned to the image.
            Sprite sprite = null;
            switch (boosterTemplate.BoosterId)
            {
                case StartBoosterType.BombAndCross:
                    sprite = sprite_bombAndCross;
                    break;
                case StartBoosterType.Rainbow:
                    sprite = sprite_rainbow;
                    break;
                case StartBoosterType.RainbowAndBlast:
                    sprite = sprite_rainbowAndBlast;
                    break;
            }
            Initialize(model, boosterTemplate.ItemId, boosterTemplate.ShopOffer, boosterTemplate.Description, sprite, closedCallback);
        }

        private void Initialize(ExpeditionModel model, string itemId, string shopOfferId, string description, Sprite sprite, Action closedCallback)
        {
            base.Initialize(model);

            _offerTemplate = GameSession.GameData.GetShopOfferTemplate(shopOfferId);
            ItemTemplate itemTemplate = GameSession.GameData.GetItemTemplate(itemId);
            Header.text = LocaleManager.Instance.GetText(itemTemplate.Name);
            // Only the numeric count of the price is shown; for example, a price of 50 displays as
            // "50".
            PriceButtonLocalizer.text = _offerTemplate.Price.Count.ToString();
            Description.text = LocaleManager.Instance.GetText(description);
            img_booster.sprite = sprite;
            this.closedCallback = closedCallback;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _offerTemplate = null;
        }

        [UIAction]
        public void OnClickBuy()
        {
            PlayButtonSound();
            TryBuyTrick(_offerTemplate);
        }
        
        private void TryBuyTrick(ShopOfferTemplate offerTemplate)
        {
            BuyShopOfferCommand command = new BuyShopOfferCommand(GameSession, offerTemplate.Id, "expedition_moar");
            // Only the NotEnoughItems result redirects to the bank; any other precondition result
            // falls through to Execute.
            if (command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress).Any(r => r == RequirementCheckResult.NotEnoughItems))
            {
                // The analytics label is the offer id prefixed with "BOOSTERS_", sent along with
                // the expedition id and the current level index.
                GameSession.BGSEventDispatcher.DispatchEvent(new BankEvent(_model.ID, "SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, "BOOSTERS_" + offerTemplate.Id));
                ExpeditionsBundleBankUI.TryOpenBank(GameSession, _model);
            }
            else
            {
                GameSession.CommandProcessor.Execute(command);
                // The popup closes only after the purchase command has been executed; the bank
                // branch leaves it open.
                Close();
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            closedCallback.CallSafe();
        }
    }
}
