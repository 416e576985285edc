/*
 * Premium subscription window. Initialize fills the buy button with the main product's store
 * price. It shows a trial button priced from the trial product only when a trial template is
 * given. Button and info texts come from platform-specific localization keys. Buy and trial first
 * check that in-app purchase is available, send a click analytics event, start the purchase, and
 * close only if premium is already active. Success after that is handled by the base class's
 * purchase-finished handling.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.GD;
using SelfOrderableEventChain.Resumers;
using UI.ThanksGivingUI;
using UnityEngine;
using Utils;

namespace UI.SubscriptionUI
{
       public class SubscriptionUI : SubscriptionUIBase
       {
              private const string IOsInfoKey = "popup.premium.info";
              private const string AndroidInfoKey = "popup.premium.info_gp";
              private const string AmazonInfoKey = "popup.premium.info_am";

              private const string FreeTrialBtnKey = "popup.premium.button.free_trial.sub";
              private const string AmazonFreeTrialBtnKey = "popup.premium.button.free_trial.sub_am";


              public LocalizedTextModule TrialButtonLocalizer;
              public LocalizedTextModule BuyButtonLocalizer;
              public LocalizedTextModule RubyItemLocalizer;
              public LocalizedTextModule InfoLocalizer;
              public GameObject RestoreButton;
              public GameObject TrialButton;

              /// <summary>
              /// Set by Initialize and read by OnBuyClick, so Initialize must run before the buy
              /// button can be used.
              /// </summary>
              private InAppProductTemplate _mainTemplate;

              /// <summary>
              /// mainKey is the buy button's localization key, with the price as its parameter. A
              /// null trialTemplate hides the trial button and skips the trial texts.
              /// </summary>
              public WindowUIBase Initialize(InAppProductTemplate mainTemplate, string mainKey,
                     InAppProductTemplate trialTemplate)
              {
                     base.Initialize();

                     _mainTemplate = mainTemplate;

                     var monthPriceString = GetPrice(mainTemplate);

                     BuyButtonLocalizer.UpdateKey(mainKey, monthPriceString);

                     var hasTrialTemplate = trialTemplate != null;

                     TrialButton.SetActive(hasTrialTemplate);

                     if (hasTrialTemplate)
                     {
                            // Amazon gets its own trial key; every other platform shares the
                            // default key.
                            if (DeviceManager.IsAmazon)
                            {
                                   TrialButtonLocalizer.UpdateKey(AmazonFreeTrialBtnKey);
                            }
                            else
                            {
                                   TrialButtonLocalizer.UpdateKey(FreeTrialBtnKey);
                            }

                            // The trial key's parameter is the trial product's store price.
                            TrialButtonLocalizer.SetKeyParamsAndUpdate(GetPrice(trialTemplate));
                     }

                     // The ruby line shows the initial ruby reward count from the air balloon
                     // state as text.
                     RubyItemLocalizer.SetKeyParamsAndUpdate(GetRubyCount());

                     UpdateRestoreButtonActivity();

                     // iOS is checked first, then Amazon, and everything else gets the Google Play
                     // info key.
                     if (DeviceManager.IsIOS)
                     {
                            InfoLocalizer.UpdateKey(IOsInfoKey);
                     }
                     else if (DeviceManager.IsAmazon)
                     {
                            InfoLocalizer.UpdateKey(AmazonInfoKey);
                     }
                     else
                     {
                            InfoLocalizer.UpdateKey(AndroidInfoKey);
                     }

                     return this;
              }

              private string GetRubyCount()
              {
                     return this.GameSession.PlayerProgress.AirBalloonState.GetInitialRubyRewardCount().ToString();
              }
              /// <summary>
              /// Looks up the store product by the template's AppPID and returns its formatted
              /// price. A template with no matching product is not checked for here.
              /// </summary>
              private string GetPrice(InAppProductTemplate monthTemplate)
              {
                     var monthProduct = this.GameSession.InAppGameManager.GetProductById(monthTemplate.AppPID);
                     return monthProduct.GetPriceString();
              }

              [UIAction]
              public void OnFreeTrialClick()
              {
                     this.GameSession.FSM.State.PlayButtonSound();

                     // Without purchase availability, the no-internet notice is shown and nothing
                     // is bought or logged.
                     if (!this.GameSession.DeviceManager.IsInAppPurchaseAvailable)
                     {
                            this.GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                            return;
                     }

                     // The level in the event is one more than the current level index. An index
                     // of 0 is reported as level 1.
                     this.GameSession.BGSEventDispatcher.DispatchEvent(new SubscriptionEvent("BUTTON_CLICK",
                            this.GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                            "subscriptionFree"));

                     this.GameSession.PremiumManager.BuyTrialSubscription();

                     // Closes only if premium became active during the call. Otherwise the window
                     // stays open until the purchase-finished event arrives.
                     if (this.GameSession.PlayerProgress.PremiumState.IsActive)
                            Close();
              }

              [UIAction]
              public void OnBuyClick()
              {
                     this.GameSession.FSM.State.PlayButtonSound();

                     if (!this.GameSession.DeviceManager.IsInAppPurchaseAvailable)
                     {
                            this.GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                            return;
                     }

                     // Logs the main template's Id as the product, where the trial path logs a
                     // fixed name.
                     this.GameSession.BGSEventDispatcher.DispatchEvent(new SubscriptionEvent("BUTTON_CLICK",
                            this.GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                            _mainTemplate.Id));

                     this.GameSession.PremiumManager.TryBuy(_mainTemplate);

                     if (this.GameSession.PlayerProgress.PremiumState.IsActive)
                            Close();
              }

              [UIAction]
              public void OnPrivacyClick()
              {
                     this.GameSession.FSM.State.PlayButtonSound();

                     Utils.Constants.OpenTermsOfService();
              }

              [UIAction]
              public void OnRestoreClick()
              {
                     this.GameSession.FSM.State.PlayButtonSound();
                     // Unlike buying, restore is not gated on purchase availability.
                     this.GameSession.PremiumManager.Restore();
              }

              [UIAction]
              public void OnTermsOfUseClick()
              {
                     this.GameSession.FSM.State.PlayButtonSound();
                     Application.OpenURL(GameServer.Config.TermsOfUseURL);
              }

              public void UpdateRestoreButtonActivity()
              {
                     // Hides the restore button whatever the platform or state.
                     RestoreButton.SetActive(false);
              }
       }
}
