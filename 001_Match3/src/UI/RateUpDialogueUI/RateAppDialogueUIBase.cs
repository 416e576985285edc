/*
 * Base for paged rate-the-app dialogs. Initialize returns to the first page and Next steps through
 * Pages. The three answers lead to different ends: the subclass chain resumes, the improve-game
 * window opens, or the store opens followed by a thanks window. The close callback from Initialize
 * runs in OnClosed.
 */
using System;
using System.Collections.Generic;
using Events.UIEvents;
using UI.ImproveGameUI;
using UI.RateThanksUI;
using UniRx;
using Sirenix.OdinInspector;
using UnityEngine;
using Utils;

namespace UI.RateUpDialogueUI
{
    public abstract class RateAppDialogueUIBase : WindowUIBase
    {
        public List<GameObject> Pages = new List<GameObject>();
        /// <summary>
        /// -1 means no page is shown yet; Reset followed by UpdateView moves it to 0.
        /// </summary>
        private int _currentPage = -1;
        protected Action closeCallback;

        protected abstract void ResumeChain();

        public WindowUIBase Initialize(Action closeCallback)
        {
            base.Initialize();
            Reset();
            this.closeCallback = closeCallback;
            return this;
        }

        [Button]
        private void Reset()
        {
            _currentPage = -1;
            UpdateView();
        }

        [UIAction]
        public void Next()
        {
            GameSession.FSM.State.PlayButtonSound();
            UpdateView();
        }

        /// <summary>
        /// Example with 3 pages: Reset shows page 0, and Next shows 1 and then 2. Further Next
        /// calls stay on 2 because IsLast returns true. With no pages nothing is shown.
        /// </summary>
        private void UpdateView()
        {
            if (IsLast())
            {
                return;
            }

            _currentPage++;
            foreach (var page in Pages)
            {
                page.SetActive(false);
            }

            Pages[_currentPage].SetActive(true);
        }

        private bool IsLast()
        {
            return _currentPage + 1 >= Pages.Count;
        }

        [UIAction]
        public void OnLaterClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
            ResumeChain();
        }

        [UIAction]
        public void OnCanBeLaterClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
            GameSession.FSM.State.PlayOpenSound();
            UiManager.GetOrCreateUi<ImproveGameUI.ImproveGameUI>(GameSession).Initialize().ShowWindow();
        }

        [UIAction]
        public void OnItsGoodClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
            // Records that the player rated before the store is opened.
            GameSession.CommandProcessor.Execute(new SetRateAppStateCommand(true));
            OnRateAppClick(GameSession, this);

        }

        public static void OnRateAppClick(GameSession gameSession, WindowUIBase fromWindow)
        {
            Constants.OpenRateApp();
            // The thanks window opens one second later. AddTo ties the timer to the window's
            // GameObject, so the timer is disposed if that object is destroyed first.
            Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                gameSession.FSM.State.PlayOpenSound();
                UiManager.GetOrCreateUi<RateThanksUI.RateThanksUI>(gameSession).Initialize().ShowWindow();
            }).AddTo(fromWindow);
        }

        private void Update()
        {
            // Escape acts like the Later answer, closing and resuming the chain.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnLaterClick();
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            closeCallback.CallSafe();
        }
    }
}
