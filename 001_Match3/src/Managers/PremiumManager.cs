/*
 * Handles subscription purchases and the subscription windows. Availability combines the device's
 * in-app purchase flag with the IsSubscriptionDisabled ads setting, and TryBuy and OnWidgetClick
 * show a no-internet state when a check fails. GetCurrentInAppId maps the stored subscription
 * product back to a template id, and GetChangeToInApp uses it to offer the other plan. Because
 * IsPromoActive returns false, the promo monthly template is never chosen and no promo window is
 * requested.
 */
using System;
using Analytics.Events;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Helpers;
using Helpers.Log;
using UI;
using UI.AirBalloonOfferUI;
using UI.SubscriptionUI;
using Utils;

namespace Managers
{
    public class PremiumManager
    {
        private readonly GameSession _gameSession;

        private readonly int daysForPromo = 17;
        public PremiumManager(GameSession gameSession)
        {
            this._gameSession = gameSession;
        }
        
        public bool IsActive()
        {
            return this._gameSession.PlayerProgress.PremiumState.IsActive;
        }

        public bool IsPromoActive()
        {
            return false;
        }

        /// <summary>
        /// Needs subscriptions enabled and purchases available; with IsPromoActive returning false
        /// the result is false in every case.
        /// </summary>
        public bool NeedShowPromoWindow()
        {
            if(!this.IsSubscriptionsEnabled())
                return false;
            if(!this._gameSession.DeviceManager.IsInAppPurchaseAvailable)
                return false;
            return this.IsPromoActive();
        }

        private const string WeeklyTemplateId = "subscriptionWeekly";
        private const string MonthlyTemplateId = "subscriptionMonthly";
        private const string MonthlyPromoTemplateID = "subscriptionMonthlyPromo";
        
        /// <summary>
        /// Checks purchase availability first; calling BuySubscription directly skips that check.
        /// </summary>
        public void TryBuy(InAppProductTemplate template)
        {
            if(!this._gameSession.DeviceManager.IsInAppPurchaseAvailable)
            {
                this._gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            BuySubscription(template);
        }

        /// <summary>
        /// The trial purchase is the weekly template.
        /// </summary>
        public void BuyTrialSubscription()
        {
            var template = this.GetTemplate(WeeklyTemplateId);
            TryBuy(template);
        }
        
        public void BuySubscription(InAppProductTemplate template)
        {
            this._gameSession.InAppGameManager.Purchase(new PurchaseInfo_Subscription(template));
        }

        public InAppProductTemplate GetTemplate(string id)
        {
            return _gameSession.GameData.GetInAppProductTemplate(id);
        }

        public InAppProductTemplate GetWeeklyTemplate()
        {
            return GetTemplate(WeeklyTemplateId);
        }
        
        public void OnWidgetClick()
        {
            if(!this._gameSession.DeviceManager.IsInAppPurchaseAvailable || !IsSubscriptionsEnabled())
            {
                this._gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            this.ShowCurrentWindow();
        }

        /// <summary>
        /// Active subscribers see the status window; everyone else triggers a SHOW event tagged
        /// WIDGET with currentLevelIndex + 1, then the purchase window.
        /// </summary>
        public void ShowCurrentWindow()
        {
            if(this._gameSession.PlayerProgress.PremiumState.IsActive)
            {
                this.ShowAsActive();
                return;
            }

            this._gameSession.BGSEventDispatcher.DispatchEvent(new SubscriptionEvent("SHOW",
                                                                                     this._gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, "WIDGET"));
            
            ShowMainWindow();
        }

        public void ShowMainWindow()
        {
            // The weekly template is passed as a second option only to players without an active
            // subscription; otherwise null.
            InAppProductTemplate showWoPremium = _gameSession.PlayerProgress.PremiumState.IsActive
                    ? null
                    : GetTemplate(WeeklyTemplateId);
                
            var id = GetChangeToInApp();
            var template = GetTemplate(id);
            var key = GetKeyForTemplate(id);

            UI.SubscriptionUI.SubscriptionUI loadingPopup = UiManager.GetOrCreateUi<UI.SubscriptionUI.SubscriptionUI>(_gameSession);
            loadingPopup.Initialize(template, key, showWoPremium).ShowWindow();
        }

        /// <summary>
        /// Maps a template id to its button's localization key; any other id throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string GetKeyForTemplate(string id)
        {
            if(id == WeeklyTemplateId)
            {
                return "popup.premium.button.buy.per_week";
            }

            if(id == MonthlyTemplateId || id == MonthlyPromoTemplateID)
            {
                return "popup.premium.button.buy.per_month";
            }

            throw new ArgumentOutOfRangeException();
        }

        public void ShowAsActive()
        {
            ActiveSubscriptionUI activeSubscriptionUI = UiManager.GetOrCreateUi<ActiveSubscriptionUI>(_gameSession);
            // The time handed to the window is AirBalloonState.GetTimerInSeconds, the seconds left
            // until the next day.
            var expired = this._gameSession.PlayerProgress.AirBalloonState.GetTimerInSeconds();
            activeSubscriptionUI.Initialize(expired).ShowWindow();
            
            LogHelper.LogFormat(LogLevel.Editor, "Current subscription id {0}", this.GetCurrentInAppId());
        }

        public void ShowSale(GameSession gameSession)
        {
            PremiumOfferUI saleOffer = UiManager.GetOrCreateUi<PremiumOfferUI>(gameSession);
            saleOffer.Initialize(new PremiumOfferModel()
                                 {
                                         InInAppTemplateId = GetTemplate(MonthlyPromoTemplateID),
                                         OldInAppTemplateId = GetTemplate(MonthlyTemplateId)
                                 }).ShowWindow();
        }


        public void Restore()
        {
            _gameSession.InAppGameManager.Restore();
        }
        
        /// <summary>
        /// No subscription or weekly leads to monthly; any other current id, such as monthly, leads
        /// to weekly.
        /// </summary>
        public string GetChangeToInApp()
        {
            var inappId = this.GetCurrentInAppId();
            if(string.IsNullOrEmpty(inappId))
            {
                return GetMonthly();
            }

            if(inappId == WeeklyTemplateId)
            {
                return GetMonthly();
            }

            return WeeklyTemplateId;
        }

        private string GetMonthly()
        {
            if(IsPromoActive())
            {
                return MonthlyPromoTemplateID;
            }

            return MonthlyTemplateId;
        }


        public bool IsWeekly()
        {
            return this.GetCurrentInAppId() == WeeklyTemplateId;
        }

        public bool IsMonthly()
        {
            return this.GetCurrentInAppId() == GetMonthly();
        }

        /// <summary>
        /// Empty when premium is inactive or no product is stored. Otherwise the stored product id
        /// is looked up in the in-app manager, its ID resolves a template by product id, and that
        /// template's Id is returned.
        /// </summary>
        public string GetCurrentInAppId()
        {
            if(!this.IsActive())
            {
                return string.Empty;
            }

            if(string.IsNullOrEmpty(this._gameSession.PlayerProgress.PremiumState.subscriptionProduct))
            {
                return string.Empty;
            }
            
            return this._gameSession.GameData.GetInAppProductTemplateByProductId(this._gameSession.InAppGameManager
                                                                                         .GetProductById(this._gameSession.PlayerProgress.PremiumState.subscriptionProduct)
                                                                                         .GetID()).Id;
        }

        /// <summary>
        /// Any setting value other than "1" leaves subscriptions enabled.
        /// </summary>
        public bool IsSubscriptionsEnabled()
        {
            return this._gameSession.GameData.GetAdsSetting("IsSubscriptionDisabled") != "1";
        }
    }
}
