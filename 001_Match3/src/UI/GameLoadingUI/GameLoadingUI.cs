/*
 * Loading window kept across scene loads. A coroutine fills its progress bar slowly to 0.65 while
 * loading. Run then fills it fast to 1 and either closes the window or shows the welcome state
 * with play and Facebook buttons. Both buttons do nothing until GDPR is accepted. Play closes the
 * window after 0.25 s and calls the play callback. Facebook shows a blocker during login and
 * passes the result to its callback. On close, the listed atlas textures and atlases are unloaded
 * and the window is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Animator = UnityEngine.Animator;
using Welrafen.Analytics;
using Welrafen.Managers.Social;
using Welrafen.MCMU.UI;
using Analytics.Events;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

namespace UI.GameLoadingUI
{
    public class GameLoadingUI : WindowUIBase, IAlwaysVisibleUI
    {
        /// <summary>
        /// While false, OnGUI covers the screen with two half-width buttons, and either one only
        /// sets this back to true.
        /// </summary>
        public static bool CanLoadNextState = true;
        // levels parsed the old way: the whole levels file at once (a switch for testers)
        public static bool UseOldLevelInit;

        public GameloadingProgressBarView ProgressBarView;

        [SerializeField] private Animator _animator;

        [SerializeField] private GameObject _facebookButton;

        [SerializeField] private RectTransform _playButton;
        
        /// <summary>
        /// The offset and the scale below are applied to the play button only when the Facebook
        /// button is hidden.
        /// </summary>
        [SerializeField] private Vector2 _playButtonOffset;

        [SerializeField] private float _playButtonScale;

        /// <summary>
        /// Handle of the slow fill, so StopAutoFill or Run can end it.
        /// </summary>
        private Coroutine _autoFill;

        private Action _onPlayClick;
        private Action<bool> _onFacebook;

        [SerializeField] private List<SpriteAtlas> _gameLoadingAtlas;

        [SerializeField] private List<Sprite> _spritesFromGameLoadingAtlas;

        public override bool KeepPrefabInMemory => false;

        private void OnGUI()
        {
            if (CanLoadNextState == false)
            {
                if (GUI.Button(
                        new Rect(0, 0, Screen.width / 2, Screen.height),
                        "OLD"))
                {
                    CanLoadNextState = true;
                }

                if (GUI.Button(
                        new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height),
                        "NEW"))
                {
                    CanLoadNextState = true;
                }
            }
        }

        public void Initialize()
        {
            base.Initialize();
            // Keeps the window alive when scenes change.
            DontDestroyOnLoad(gameObject);
            ProgressBarView.Clear();
        }

        private bool UpdateFacebookButtonState()
        {
            // The button shows only for a player not yet signed in, and the result is also
            // returned.
            bool isVisible = !FacebookManager.Instance.IsAuthenticated;
            SetFacebookButtonState(isVisible);

            if (isVisible == false)
            {
                // Applied on top of the current position and scale, so each call made while signed
                // in moves and scales the button again.
                _playButton.anchoredPosition += _playButtonOffset;
                _playButton.localScale *= _playButtonScale;
            }

            return isVisible;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            PlayerProgress.onStateChanged += OnPlayerProgressChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Unsubscribes from the static event so that a disabled window stops receiving
            // progress changes.
            PlayerProgress.onStateChanged -= OnPlayerProgressChanged;
        }

        private void OnPlayerProgressChanged()
        {
        }

        public void SetOnPlayClick(Action onPlayClick)
        {
            _onPlayClick = onPlayClick;
        }

        public void SetOnFacebook(Action<bool> onFacebook)
        {
            _onFacebook = onFacebook;
        }

        public void RunAutoFill()
        {
            // Starting at 0 and adding 0.2 per second, the bar reaches its 0.65 cap after 3.25 s.
            _autoFill = StartCoroutine(AutoFill(0f, 0.2f, 0.65f));
        }

        public void StopAutoFill()
        {
            if (_autoFill != null) StopCoroutine(_autoFill);
            _autoFill = null;
        }

        /// <summary>
        /// Adds deltaTime * speed each frame, clamps to max, and ends by setting exactly max. If
        /// from already equals or exceeds max, the loop is skipped and the bar is set to max, so a
        /// bar at 0.99 drops to 0.98.
        /// </summary>
        private IEnumerator AutoFill(float from, float speed, float max)
        {
            while (from < max)
            {
                from += Time.deltaTime * speed;
                from = Mathf.Clamp(from, 0f, max);
                ProgressBarView.SetState(from);
                yield return new WaitForEndOfFrame();
            }

            ProgressBarView.SetState(max);
        }

        public void ShowWelcomeState()
        {
            if (GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(
                    new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.PlayButtonShown,
                        null));
            }

            // this state is needed to fix some visual glitches on reopen due not propery reset animation state
            _animator.Play("Transition");
            // Buttons stay non-interactive until OnTransitionPlayed enables them again.
            SetInteractable(false);


            UpdateFacebookButtonState();
        }

        [UIAction]
        public void OnPlayClick()
        {
            if (IsBlocked())
                return;

            if (GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(
                    new FirstSessionFunnelEvent(
                        FirstSessionFunnelEvent.FirstSessionStep.PlayButtonPressed,
                        null));
            }

            AnalyticsEventManager.LogEvent(new PlayButtonClickedEvent());
            GameSession.BGSEventDispatcher.DispatchEvent(
                new ApplicationLoadingEvent("play_pressed", ""));

            // Interaction is off during the 0.25 s delay, so a second click cannot start another
            // timer.
            SetInteractable(false);
            GameSession.FSM.State.PlayButtonSound();
            Observable.Timer(TimeSpan.FromSeconds(0.25f)).Subscribe(unit =>
            {
                Close();
                // The window closes before the play callback runs.
                _onPlayClick?.Invoke();
            });
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // Each sprite texture is unloaded first, then each atlas. Null entries are skipped.
            _spritesFromGameLoadingAtlas.Do(a =>
            {
                if (a != null && a.texture != null)
                {
                    Resources.UnloadAsset(a.texture);
                }
            });
            _gameLoadingAtlas.Do(a =>
            {
                if (a != null)
                {
                    Resources.UnloadAsset(a);
                }
            });
            Destroy();
        }

        private void SetFacebookButtonState(bool state)
        {
            if (_facebookButton != null)
            {
                _facebookButton.SetActive(state);
            }
        }

        [UIAction]
        public void OnFacebookLoginClick()
        {
            if (IsBlocked())
                return;

            if (GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(
                    new FirstSessionFunnelEvent(
                        FirstSessionFunnelEvent.FirstSessionStep.FacebookButtonShown,
                        null));
            }

            AnalyticsEventManager.LogEvent(new PlayButtonClickedEvent());
            GameSession.BGSEventDispatcher.DispatchEvent(
                new ApplicationLoadingEvent("fb_login_pressed", ""));

            var blockerUI = UiManager.GetOrCreateUi<BlockerUI>(GameSession);
            blockerUI.Show();

            // On success this window is destroyed through UiManager. In every case the blocker is
            // removed and the result is passed to the Facebook callback.
            FacebookManager.Instance.Login(success =>
            {
                if (success)
                {
                    UiManager.Destroy<GameLoadingUI>();
                }

                blockerUI.Destroy();
                _onFacebook?.Invoke(success);
            }, true);
            // The click sound plays after the login request has been issued.
            GameSession.FSM.State.PlayButtonSound();
        }

        private bool IsBlocked()
        {
            // Buttons stay blocked until GDPR is accepted for the current progress.
            return !Managers.GDPR.GdprManager.IsAccepted(GameSession.PlayerProgress);
        }

        /// <summary>
        /// Offers the GDPR prompt, enables the buttons, and shows the charges window if the player
        /// has charges.
        /// </summary>
        public void OnTransitionPlayed()
        {
            Managers.GDPR.GdprManager.TryShow(GameSession);
            SetInteractable(true);
            if (GameSession.PlayerProgress.Charger.HaveCharges())
            {
                var chargesUI = UiManager.GetOrCreateUi<ChargesUI.ChargesUI>(GameSession);
                chargesUI.Initialize().ShowWindow();
            }
        }

        public void Run(bool autoClose = false)
        {
            // Stops the slow fill first, so only one coroutine writes to the bar.
            StopAutoFill();
            StartCoroutine(PostLoader(autoClose));
        }

        private IEnumerator PostLoader(bool autoClose)
        {
            // Fills from the current value at 5 per second up to 0.98. From 0.65 this takes about
            // 0.07 s, then the bar shows 0.99 and 1 on the following frames.
            yield return StartCoroutine(AutoFill(ProgressBarView.Current, 5, 0.98f));

            yield return new WaitForEndOfFrame();
            ProgressBarView.SetState(0.99f);

            yield return new WaitForEndOfFrame();
            ProgressBarView.SetState(1f);

            yield return new WaitForEndOfFrame();

            // With autoClose the window closes without showing the welcome state.
            if (autoClose)
            {
                Close();
                yield break;
            }

            ShowWelcomeState();
        }
        
        public override void Hide()
        {
            base.Hide();
            // Hiding also destroys the window, as closing does.
            Destroy();
        }
    }
}
