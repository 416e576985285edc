using System;
using System.Collections.Generic;
using DG.Tweening;
using GameEvents.Puzzle.Scene;
using LoadableContent.Puzzle.Logic;
using UI;
using UI.Components.TweenIn;
using UnityEngine;
using UnityEngine.UI;

namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// The puzzle scene's HUD: the buttons that move the camera to the lantern and back, the bar of completed
    /// puzzles with its reward chests, and the way back to the town.
    /// </summary>
    public class CNYHUDUI : ScreenUIBase, IAlwaysVisibleUI
    {
        public UIPanelsAnimator PanelsAnimator;
        public GameObject ForwardButton;
        public GameObject BackwardButton;
        public GameObject BarRoot;
        public Image ProgressFill;
        /// <summary> The chests on the bar, in the order they are given </summary>
        public List<GameObject> RewardIcons = new List<GameObject>();

        private Action _onForward;
        private Action _onBackward;

        public ScreenUIBase Initialize(Action onForward, Action onBackward, PuzzleModel model)
        {
            Initialize();

            _onForward = onForward;
            _onBackward = onBackward;
            ProgressFill.fillAmount = model.GetProgressState();
            UpdateRewardsVisibility(model.Rewards);

            return this;
        }

        public void SetBarState(bool state)
        {
            BarRoot.SetActive(state);
        }

        public void SetButtonState(CNYCameraAnimator.State state)
        {
            ForwardButton.SetActive(state == CNYCameraAnimator.State.Puzzle);
            BackwardButton.SetActive(state == CNYCameraAnimator.State.Lantern);
        }

        public bool IsInvisible()
        {
            return !IsVisible();
        }

        public void AnimateProgress(float progress, float duration, Action complete)
        {
            DOTween.To(() => ProgressFill.fillAmount, value => ProgressFill.fillAmount = value, progress, duration)
                .OnComplete(() => complete?.Invoke());
        }

        /// <summary> Hides the chests already given: the first `rewardsTaken` of them </summary>
        public void UpdateRewardsVisibility(int rewardsTaken)
        {
            for (var i = 0; i < RewardIcons.Count; i++)
            {
                RewardIcons[i].SetActive(i >= rewardsTaken);
            }
        }

        [UIAction]
        public void OnForwardClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            _onForward?.Invoke();
        }

        [UIAction]
        public void OnBackwardClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            _onBackward?.Invoke();
        }

        [UIAction]
        public void OnExitClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession), "TownScene", true));
        }
    }
}
