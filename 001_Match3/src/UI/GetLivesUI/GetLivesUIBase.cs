/*
 * A shared base for lives windows. It holds the LivesState, writes the current count to a label,
 * and handles the send and ask buttons. Both buttons check the network first. They then open the
 * login window or, when logged in to Facebook, build the list of friends eligible for the message
 * type and open SendLivesUI or AskLivesUI with it. Subclasses override UpdateLivesCount to add
 * their own refresh.
 */
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using Welrafen.MCMU.Managers.Messages;
using Events.UIEvents;
using Sirenix.OdinInspector;
using TMPro;
using UI.AskUI;
using UI.DescriptionUI;
using UI.Widgets.Lives;
using UnityEngine;
using Facebook.Unity;
using FacebookFriendsUI = UI.AskUI.FBFriendsUIBase;

namespace UI.GetLivesUI
{
    public class GetLivesUIBase : WindowUIBase
    {
        [SerializeField] private TextMeshProUGUI _livesCount;
        protected LivesState _livesState;

        /// <summary>
        /// _livesState must be assigned before UpdateLivesCount, which reads it. The subclass
        /// overrides of UpdateLivesCount also rely on it.
        /// </summary>
        public virtual WindowUIBase Initialize(LivesState livesState)
        {
            base.Initialize();
            _livesState = livesState;
            UpdateLivesCount();
            return this;
        }

        protected virtual void UpdateLivesCount()
        {
            var currentLives = _livesState.GetCurrentLives();
            SetLivesCount(currentLives);
        }

        public void SetLivesCount(int count)
        {
            _livesCount.text = count.ToString();
        }

        [UIAction]
        public void OnSendClick()
        {
            GameSession.FSM.State.PlayButtonSound();

            if (!DeviceManager.IsNetworkReachable)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            if (FacebookManager.Instance.IsAuthenticated)
            {
                // The target window is fetched or created before Show checks the friends, so it
                // exists even when the no-gifts description is shown instead.
                Show(UiManager.GetOrCreateUi<SendLivesUI>(GameSession), GameSession.MessageManager.GetSendLivesMessageType());
            }
            else
            {
                // No expedition model is passed to the login window from here.
                UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(null));
            }

            // The open sound plays in both branches, including when login is requested.
            GameSession.FSM.State.PlayOpenSound();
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

            if (FacebookManager.Instance.IsAuthenticated)
            {
                // Same flow as OnSendClick, but with AskLivesUI and the ask-lives message type.
                Show(UiManager.GetOrCreateUi<AskLivesUI>(GameSession), GameSession.MessageManager.GetAskLivesMessageType());
            }
            else
            {
                UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(null));
            }

            GameSession.FSM.State.PlayOpenSound();
        }

        private void Show(FacebookFriendsUI ui, MessageType messageType)
        {
            // With no eligible friends, a description window with the no-gifts text replaces the
            // friends window.
            if (!IsValid(GameSession, messageType))
            {
                UiManager.GetOrCreateUi<DescriptionUI.DescriptionUI>(GameSession).Initialize("popup.messages.no_gifts").ShowWindow();
                return;
            }


            // Each friend passing the message-type check becomes an FBUserModel, kept in
            // Friends.All order.
            var list = FacebookManager.Instance.Friends.All.Where(f => GameSession.MessageManager.ValidateFriendByMessageType(f, messageType)).Select((user, i) =>
            {
                var model = new FBUserModel(user);
                return model;
            }).ToList();

            ui.Initialize(list).ShowWindow();
        }

        /// <summary>
        /// Returns false when not authenticated, when Friends or its list is null, or when no
        /// friend qualifies. The checks are ordered so each later step can rely on the earlier
        /// non-null results.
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
