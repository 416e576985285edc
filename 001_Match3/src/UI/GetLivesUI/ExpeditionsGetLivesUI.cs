/*
 * A popup for an expedition that shows the player's lives, a countdown to the next life and a buy
 * offer, and lets the player send or ask for lives through Facebook friends. Initialize takes the
 * expedition model and a LivesState, fills the price labels, starts a one-second tick and picks a
 * view state (Infinite, Maximum or Any). The tick refreshes the countdown and the lives label, and
 * it stops itself once lives reach maximum. OnDisable also disposes the tick. A purchase runs
 * BuyShopOfferCommand, or opens the bank window when there are not enough items. Send and ask
 * filter the friends by message type before opening the expedition friends UI.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Managers.Ads;
using Welrafen.Managers.Social;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Messages;
using Events.UIEvents;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI.Friends;
using Sirenix.OdinInspector;
using TMPro;
using UI.AskUI;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.Core.Popup;
using UI.Core.State;
using UI.Widgets.Lives;
using UniRx;
using UnityEngine;

namespace UI.GetLivesUI
{
    public class ExpeditionsGetLivesUI : ExpeditionsPopup
    {
        /// <summary>
        /// Switches the visible sub-views by name. SetState feeds it the ViewState names.
        /// </summary>
        [SerializeField] private StateViewContainer _stateViewContainer;
        [SerializeField] private LocalizedTextModule _timerLocalizer;
        [SerializeField] private TextMeshProUGUI _buyAmount;
        [SerializeField] private TextMeshProUGUI _priсe;
        [SerializeField] private GameObject _buyButtonNormal;
        [SerializeField] private GameObject _buyButtonAd;

        /// <summary>
        /// This is null while no tick runs, which lets Initialize tell whether a subscription
        /// already exists.
        /// </summary>
        private IDisposable _livesRestoreTimer;
        private LivesTimer _timer;
        [SerializeField] private TextMeshProUGUI _livesCount;
        /// <summary>
        /// This offer id is used while HasLives is true; Live2ShopOffer is used when it is false.
        /// </summary>
        private const string Live1ShopOffer = "live1ShopOffer";
        private const string Live2ShopOffer = "live2ShopOffer";
        protected LivesState _livesState;
        /// <summary>
        /// The lives count for which the price and amount labels were last filled. Each tick
        /// compares against it, so the labels are rebuilt only when the count changes.
        /// </summary>
        private int handledLivesCount;


        public ExpeditionsPopup Initialize(ExpeditionModel expeditionModel, LivesState livesState)
        {
            Initialize(expeditionModel);
            _livesState = livesState;
            // The reset is immediately overwritten by HandleLivesAndPrices with the real count.
            handledLivesCount = int.MinValue;
            HandleLivesAndPrices();
            // The subscription is made only when none is active, so calling Initialize again while
            // open does not stack a second one-second timer.
            if (_livesRestoreTimer == null)
                _livesRestoreTimer = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(OnLivesTikTakHandler);
            // The countdown helper is rebuilt on every Initialize, even when the interval
            // subscription is reused.
            _timer = new LivesTimer(_livesState, _timerLocalizer);
            _timer.Update();
            // The ad button may be unassigned. When present, it is always hidden here, and only
            // the normal buy button is shown.
            if (_buyButtonAd != null)
                _buyButtonAd.SetActive(false);
            _buyButtonNormal.SetActive(true);
            UpdateView();

            UpdateLivesCount();

            return this;
        }

        /// <summary>
        /// The last state pushed to the container. None means nothing has been pushed yet, so the
        /// first real state always gets written.
        /// </summary>
        private ViewState _state;
        private enum ViewState
        {
            None,
            Any,
            Maximum,
            Infinite
        }
        private void SetState(ViewState state)
        {
            // Redundant writes to the container are skipped. OnDisable resets _state to None, so
            // reopening forces the state to be written again.
            if (_state == state)
                return;
            _state = state;
            _stateViewContainer.State = state.ToString();
        }

        private void UpdateView()
        {
            // Infinite lives is checked before maximum, so it wins when both hold.
            if (_livesState.IsInfiniteLives())
                SetState(ViewState.Infinite);
            else if (_livesState.IsMaxLives())
            {
                SetState(ViewState.Maximum);
            }
            else
            {
                SetState(ViewState.Any);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DestroyTimer();
            // After this reset, the next Initialize pushes its state even if it equals the
            // previous one.
            _state = ViewState.None;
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

        private void HandleLivesAndPrices()
        {
            // The count is recorded first so that UpdateLivesCount can detect later changes.
            handledLivesCount = _livesState.GetCurrentLives();

            var price = GetTargetShopOfferPrice();
            var livesAmount = 1;
            // When HasLives is false, the label shows "+5" with the price of the second offer.
            // Otherwise it shows "+1" with the first offer's price.
            if (!_livesState.HasLives())
            {
                livesAmount = 5;
            }

            _priсe.text = $"{price}";
            _buyAmount.text = $"+{livesAmount}";
        }

        /// <summary>
        /// Runs once a second. At maximum lives it switches the view to Maximum, refreshes the
        /// label and disposes the interval, so no further ticks arrive and the cleared _timer is
        /// never used. Otherwise it advances the countdown text and refreshes the lives.
        /// </summary>
        private void OnLivesTikTakHandler(long obj)
        {
            if (_livesState.IsMaxLives())
            {
                UpdateView();
                UpdateLivesCount();
                DestroyTimer();
                return;
            }

            _timer.Update();

            UpdateLivesCount();
        }

        [UIAction]
        public void OnBuyClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            var shopOffer = GetTargetShopOffer();
            var buyShopCommand = new BuyShopOfferCommand(GameSession, shopOffer.Id, "expedition_moar");
            // If any precondition reports NotEnoughItems, the purchase is not executed. Instead, a
            // bank SHOW event tagged with the expedition id and the current level is dispatched,
            // and the bank window is opened.
            if (buyShopCommand.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress)
                .Any(r => r == RequirementCheckResult.NotEnoughItems))
            {
                GameSession.BGSEventDispatcher.DispatchEvent(new BankEvent(_model.ID,
                    "SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, "GET_LIVES"));
                UIEventManager.OnEvent(new OpenBankWindowEvent());
                return;
            }

            GameSession.CommandProcessor.Execute(buyShopCommand);
            // A purchase can fill lives to maximum, so the tick is stopped before the window
            // closes.
            if (_livesState.IsMaxLives())
                DestroyTimer();
            Close();
        }

        private ShopOfferTemplate GetTargetShopOffer()
        {
            return GameSession.GameData.GetShopOfferTemplate(_livesState.HasLives() ? Live1ShopOffer : Live2ShopOffer);
        }

        private int GetTargetShopOfferPrice()
        {
            // The displayed price is the Count of the offer's Price, using the same offer choice
            // as the purchase.
            return GetTargetShopOffer().Price.Count;
        }

        [UICallback]
        public void OnAdButtonClicked()
        {
            // ShowAdReward is passed as the reward handler. The other callback calls Initialize
            // with no arguments, which does not rebuild the lives state or the timer.
            GameSession.AdsManager.Show(AdsManager.Placement.AddLives, ShowAdReward,
                () => { Initialize(); });
        }

        private void ShowAdReward(IronSourcePlacement placement)
        {
            // Grants a single life. This popup closes once the reward camera is prewarmed, and the
            // life is applied and progress saved only inside the callback handed to the reward
            // window.
            var reward = new Reward(RewardType.Life, "", 1);
            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            ui.PrewarmCamera(() =>
            {
                Close();

                ui.Initialize(new ItemRewardInjection(reward), new List<Reward>(),
                        () =>
                        {
                            // The life is recorded with the source tag "expedition_moar_advert".
                            RewardHelper.ApplyReward(GameSession.PlayerProgress, GameSession.GetState(),
                                new Reward(reward.Type, reward.Id, 1),
                                0, "expedition_moar_advert");
                            GameSession.PlayerProgress.SavePlayerProgress();
                        })
                    .ShowWindow();
            });
        }

        /// <summary>
        /// The label is updated on every call. Prices are refilled only when the count differs from
        /// the last handled one; for example, when a restored life makes HasLives true, the labels
        /// switch from "+5" to "+1".
        /// </summary>
        protected virtual void UpdateLivesCount()
        {
            var currentLives = _livesState.GetCurrentLives();
            SetLivesCount(currentLives);

            if (_livesState.GetCurrentLives() != handledLivesCount)
            {
                HandleLivesAndPrices();
            }
        }

        public void SetLivesCount(int count)
        {
            _livesCount.text = count.ToString();
        }

        [UIAction]
        public void OnSendClick()
        {
            GameSession.FSM.State.PlayButtonSound();

            // Without network, the no-internet state is shown and the method returns before
            // touching Facebook or playing the open sound.
            if (!DeviceManager.IsNetworkReachable)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            // When logged in, friends eligible for the send-lives message are listed and the
            // expedition friends UI opens in send mode. Otherwise the Facebook login window opens
            // for this expedition.
            if (FacebookManager.Instance.IsAuthenticated)
            {
                Show(GameSession.MessageManager.GetSendLivesMessageType(), list =>
                {
                    _model.UIHelper.GetExpeditionsFriendsUI(ui =>
                    {
                        ui.Initialize(_model, list);
                        ui.ShowWindow();
                        ui.AsSend();
                    });
                });
            }
            else
            {
                UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(_model));
            }

            // The open sound plays in both branches, including when login is requested.
            PlayOpenSound();
        }

        [UIAction]
        public void OnAskClick()
        {
            GameSession.FSM.State.PlayButtonSound();

            if (!DeviceManager.IsNetworkReachable)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            // Same flow as OnSendClick, but with the ask-lives message type and the friends UI in
            // request mode.
            if (FacebookManager.Instance.IsAuthenticated)
            {
                Show(GameSession.MessageManager.GetAskLivesMessageType(), list =>
                {
                    _model.UIHelper.GetExpeditionsFriendsUI(ui =>
                    {
                        ui.Initialize(_model, list);
                        ui.ShowWindow();
                        ui.AsRequest();
                    });
                });
            }
            else
            {
                UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(_model));
            }

            PlayOpenSound();
        }

        /// <summary>
        /// When IsValid fails, an alert with the no-gifts text is shown and the callback is not
        /// invoked. Otherwise each friend passing the message-type check is wrapped in an
        /// FBUserModel and handed on, in Friends.All order.
        /// </summary>
        private void Show(MessageType messageType, Action<List<FBUserModel>> callback)
        {
            if (!IsValid(GameSession, messageType))
            {
                _model.UIHelper.GetAlertUI(ui =>
                {
                    ui.Initialize(_model, "popup.messages.no_gifts", null);
                    ui.ShowWindow();
                });

                return;
            }


            var list = FacebookManager.Instance.Friends.All.Where(f => GameSession.MessageManager.ValidateFriendByMessageType(f, messageType)).Select((user, i) =>
            {
                var model = new FBUserModel(user);
                return model;
            }).ToList();

            callback?.Invoke(list);
        }

        /// <summary>
        /// The checks run in order, so each later one can rely on the earlier non-null results. It
        /// returns false when not authenticated, when Friends or its list is null, or when no
        /// friend qualifies for the message type.
        /// </summary>
        private bool IsValid(GameSession gameSession, MessageType type)
        {
            if (!FacebookManager.Instance.IsAuthenticated)
            {
                return false;
            }

            if (FacebookManager.Instance.Friends == null)
            {
                return false;
            }

            if (FacebookManager.Instance.Friends.All == null)
            {
                return false;
            }

            if (!FacebookManager.Instance.Friends.All.Any(f =>
                gameSession.MessageManager.ValidateFriendByMessageType(f, type)))
            {
                return false;
            }

            return true;
        }
    }
}
