/*
 * Shows a purchase window for one trick or start booster and buys its shop offer. Both public
 * Initialize overloads pick a sprite and pass the template's item id, offer id and description key
 * to a shared private Initialize. That method looks up the offer and item templates and fills the
 * header, price and description texts. The offer stays in _offerTemplate until the window is
 * disabled, and OnClickBuy spends it. If the player cannot pay, a bank event is logged and the
 * bank window opens instead. The stored callback runs when the window closes.
 */
using Analytics.Events;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using System;
using TMPro;
using UnityEngine;
using Utils;

namespace UI.BoostersUI
{
    public class BoostersUI : WindowUIBase
    {
        [SerializeField] private Sprite sprite_spoon;
        [SerializeField] private Sprite sprite_bombAndCross;
        [SerializeField] private Sprite sprite_rainbow;
        [SerializeField] private Sprite sprite_rainbowAndBlast;
        public ButtonComponentProxy Header;
        public ButtonComponentProxy PriceButtonLocalizer;
        public TextMeshProUGUI Description;
        public UnityEngine.UI.Image img_booster;

        private Action closedCallback;

        /// <summary>
        /// Set by Initialize and cleared in OnDisable, so OnClickBuy needs an Initialize after the
        /// last disable or offerTemplate.Id throws a null reference.
        /// </summary>
        private ShopOfferTemplate _offerTemplate;

        public void Initialize(TrickTemplate trickTemplate, Action closedCallback = null)
        {
            Initialize();
            Initialize(trickTemplate.ItemId, trickTemplate.ShopOfferId, trickTemplate.Description, sprite_spoon, closedCallback);
        }

        public void Initialize(StartBoosterTemplate boosterTemplate, Action closedCallback = null)
        {
            Initialize();
            Sprite sprite = sprite_bombAndCross;
            // Rainbow and RainbowAndBlast have their own sprites; every other booster id keeps
            // sprite_bombAndCross.
            if (boosterTemplate.BoosterId == StartBoosterType.Rainbow)
                sprite = sprite_rainbow;
            else if (boosterTemplate.BoosterId == StartBoosterType.RainbowAndBlast)
                sprite = sprite_rainbowAndBlast;
            Initialize(boosterTemplate.ItemId, boosterTemplate.ShopOffer, boosterTemplate.Description, sprite, closedCallback);
        }

        private void Initialize(string itemId, string shopOfferId, string description, Sprite sprite, Action closedCallback)
        {
            Initialize();

            _offerTemplate = GameSession.GameData.GetShopOfferTemplate(shopOfferId);
            var item = GameSession.GameData.GetItemTemplate(itemId);

            Header.text = LocaleManager.Instance.GetText(item.Name);
            // The price shown is the offer's Price.Count, passed as the argument of the
            // match3.trick.buy text.
            PriceButtonLocalizer.text = LocaleManager.Instance.GetText("match3.trick.buy", _offerTemplate.Price.Count.ToString());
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
            GameSession.FSM.State.PlayButtonSound();
            TryBuyTrick(_offerTemplate);
        }

        private void TryBuyTrick(ShopOfferTemplate offerTemplate)
        {
            var buyOfferCommand = new BuyShopOfferCommand(GameSession, offerTemplate.Id, "boosters");
            // Only a NotEnoughItems result diverts to the bank; any other precondition result
            // still goes on to Execute. The bank path returns before Close, so this window is not
            // closed.
            if (buyOfferCommand.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress)
                .Any(r => r == RequirementCheckResult.NotEnoughItems))
            {
                // The last argument tags the bank visit with the offer: an offer id abc gives
                // BOOSTERS_abc.
                GameSession.BGSEventDispatcher.DispatchEvent(new BankEvent("default", "SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, "BOOSTERS_" + offerTemplate.Id));
                UIEventManager.OnEvent(new OpenBankWindowEvent());
                return;
            }
            GameSession.CommandProcessor.Execute(buyOfferCommand);
            Close();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            closedCallback.CallSafe();
        }
    }

}
