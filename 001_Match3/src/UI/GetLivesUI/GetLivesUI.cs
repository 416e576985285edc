/*
 * The main lives window. It shows the lives count, the countdown and a buy offer; when lives are
 * below maximum and an AddLives ad can be shown, the buy button is swapped for an ad button.
 * Initialize extends the base setup with price labels and a one-second tick. The tick advances the
 * countdown, and once lives are at maximum it closes this window and opens GetLivesMiniUI with the
 * same LivesState. Buying and the ad reward use the "moar" source tags.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Managers.Ads;
using Welrafen.Managers.Social;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Sirenix.OdinInspector;
using TMPro;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.Widgets.Lives;
using UniRx;
using UnityEngine;

namespace UI.GetLivesUI
{
    public class GetLivesUI : GetLivesUIBase
    {
        [SerializeField] private LocalizedTextModule _timerLocalizer;
        /// <summary>
        /// Several labels can show the same amount or price, and all of them are filled together.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> labels_livesAmount;
        [SerializeField] private List<TextMeshProUGUI> labels_prices;
        [SerializeField] private GameObject go_BuyBtnNormalRoot;
        [SerializeField] private GameObject go_BuyBtnAdRoot;
        private IDisposable _livesRestoreTimer;
        private LivesTimer _timer;
        private const string Live1ShopOffer = "live1ShopOffer";
        private const string Live2ShopOffer = "live2ShopOffer";
        private int handledLivesCount;

        public override WindowUIBase Initialize(LivesState livesState)
        {
            base.Initialize(livesState);
            // The reset is overwritten at once by HandleLivesAndPrices with the current count.
            handledLivesCount = int.MinValue;
            HandleLivesAndPrices();
            // The subscription is made only when none is active, so re-initializing does not add a
            // second timer.
            if (_livesRestoreTimer == null)
                _livesRestoreTimer = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(OnLivesTikTakHandler);
            _timer = new LivesTimer(_livesState, _timerLocalizer);
            _timer.Update();
            // The ad branch needs both lives below maximum and the ads manager allowing AddLives.
            // OnAdOffered is reported only in that branch, once per Initialize that shows the ad
            // button.
            if (!_livesState.IsMaxLives() && GameSession.AdsManager.CanShow(AdsManager.Placement.AddLives))
            {
                go_BuyBtnAdRoot.SetActive(true);
                go_BuyBtnNormalRoot.SetActive(false);
                GameSession.AdsManager.OnAdOffered(AdsManager.Placement.AddLives);
            }
            else
            {
                go_BuyBtnAdRoot.SetActive(false);
                go_BuyBtnNormalRoot.SetActive(true);
            }

            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DestroyTimer();
        }

        private void DestroyTimer()
        {
            if (_livesRestoreTimer != null)
            {
                _livesRestoreTimer.Dispose();
                _livesRestoreTimer = null;
            }

            _timer = null;
        }

        /// <summary>
        /// The base sets the count label. The prices are refilled only when the count has moved
        /// since it was last handled.
        /// </summary>
        protected override void UpdateLivesCount()
        {
            base.UpdateLivesCount();
            if (_livesState.GetCurrentLives() != handledLivesCount)
            {
                HandleLivesAndPrices();
            }
        }

        private void HandleLivesAndPrices()
        {
            // The count is recorded first so that later ticks can detect a change.
            handledLivesCount = _livesState.GetCurrentLives();

            var price = GetTargetShopOfferPrice();
            var livesAmount = 1;
            // When HasLives is false, the labels show "+5" with the second offer's price.
            // Otherwise they show "+1" with the first offer's price.
            if (!_livesState.HasLives())
            {
                livesAmount = 5;
            }

            labels_prices.Do(a => a.text = $"{price}");
            labels_livesAmount.Do(a => a.text = $"+{livesAmount}");
        }

        private void OnLivesTikTakHandler(long obj)
        {
            // At maximum lives, this window gives way to the mini window instead of updating the
            // countdown.
            if (_livesState.IsMaxLives())
            {
                SwitchWindow();
                return;
            }

            _timer.Update();
            
            UpdateLivesCount();
        }

        private void SwitchWindow()
        {
            // The tick is disposed first so that none fires on the closed window. Then this window
            // closes instantly and the mini window opens with the same LivesState.
            DestroyTimer();
            InstantClose();
            UiManager.GetOrCreateUi<GetLivesMiniUI>(GameSession).Initialize(_livesState).InstantShow();
        }

        [UIAction]
        public void OnBuyClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            var shopOffer = GetTargetShopOffer();
            var buyShopCommand = new BuyShopOfferCommand(GameSession, shopOffer.Id, "moar");
            if (buyShopCommand.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress)
                .Any(r => r == RequirementCheckResult.NotEnoughItems))
            {
                GameSession.BGSEventDispatcher.DispatchEvent(new BankEvent("default",
                    "SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, "GET_LIVES"));
                UIEventManager.OnEvent(new OpenBankWindowEvent());
                return;
            }

            GameSession.CommandProcessor.Execute(buyShopCommand);
            // A purchase can fill lives to maximum, so the tick is stopped before closing.
            if (_livesState.IsMaxLives())
                DestroyTimer();
            Close();
        }

        private ShopOfferTemplate GetTargetShopOffer()
        {
            // The offer choice here also decides the displayed price, so the label and the
            // purchase always refer to the same offer.
            return GameSession.GameData.GetShopOfferTemplate(_livesState.HasLives() ? Live1ShopOffer : Live2ShopOffer);
        }

        private int GetTargetShopOfferPrice()
        {
            return GetTargetShopOffer().Price.Count;
        }

        [UICallback]
        public void OnAdButtonClicked()
        {
            // ShowAdReward handles the reward. The other callback calls Initialize with no
            // arguments, which leaves the lives setup untouched.
            GameSession.AdsManager.Show(AdsManager.Placement.AddLives, ShowAdReward,
                () => { Initialize(); });
        }

        private void ShowAdReward(IronSourcePlacement placement)
        {
            // A single life is granted. It is applied and progress saved only in the reward
            // window's callback, with the source tag "moar_advert".
            var reward = new Reward(RewardType.Life, "", 1);
            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            ui.PrewarmCamera(() =>
            {
                Close();

                ui.Initialize(new ItemRewardInjection(reward), new List<Reward>(),
                        () =>
                        {
                            RewardHelper.ApplyReward(GameSession.PlayerProgress, GameSession.GetState(),
                                new Reward(reward.Type, reward.Id, 1),
                                0, "moar_advert");
                            GameSession.PlayerProgress.SavePlayerProgress();
                        })
                    .ShowWindow();
            });
        }
    }
}
