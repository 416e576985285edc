/*
 * Fortune wheel window. Initialize builds one sector model from each of the first 8 game-data
 * templates, lays out the sectors, hooks the sector-change sound, and enters Init, which hands
 * straight over to Acceleration so the wheel spins. Each frame Update ticks the wheel FSM. The
 * stop click makes sure Data holds a reward index and enters Deceleration, which stops the rotator
 * on that index and then moves to Stopped. States reach this window, its views and its FSM through
 * FortuneWheelData.
 */
using System.Collections.Generic;
using Analytics.Events;
using Analytics.Models;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UI.FortuneWheelUI.States;
using Welrafen.MCMU.Managers.FortuneWheel;
using UnityEngine;
using Utils.LocaleData;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelUI : WindowUIBase, IExitGameBlocker
    {
        public FortuneWheelUIModel Data;

        [SerializeField, InlineEditor]
        public FWRotator WheelRotator;

        public CanvasRendererTint WheelTint;

        public FortuneWheelElementsView ElementsView;

        public FortuneWheelLedsAnimator LedsAnimator;

        public GameObject StateSpinning;
        public GameObject StateDeceleration;
        public GameObject StateStopped;

        public GameObject CloseButtonNormal;
        public GameObject CloseButtonDisabled;

        public FortuneWheelFSM Fsm = new FortuneWheelFSM();

        // The wheel's states act on the session through their window.
        public new GameSession GameSession => base.GameSession;

        [Button]
        public void Init()
        {
            SpinTheWheel();
        }

        /// <summary>
        /// Sets Data before the parameterless Initialize starts the spin, so a later stop lands on
        /// this index. base.Initialize runs here and again inside the other overload.
        /// </summary>
        public WindowUIBase Initialize(int index, string rewardId)
        {
            base.Initialize();
            UpdateData(index, rewardId);
            return Initialize();
        }

        public WindowUIBase Initialize()
        {
            base.Initialize();

            // Acceleration.OnEnter turns this back on, and Deceleration.OnEnter turns it off
            // again.
            SetPhysicalClosable(false);

            List<FortuneWheelElement> models = new List<FortuneWheelElement>(8);

            // Exactly 8 sectors are built, so FortuneWheelTemplates must hold at least 8 entries.
            for (int i = 0; i < 8; i++)
            {
                models.Add(GetModel(GameSession.GameData.FortuneWheelTemplates[i]));
            }

            ElementsView.Set(models);
            ElementsView.SetRotations();
            WheelRotator.OnNewSectorEnter = NewSectorEnterSound;
            Init();
            return this;
        }

        private FortuneWheelElement GetModel(FortuneWheelElementTemplate template)
        {
            if (template.IsJackpot())
            {
                // The jackpot uses the icon id "jackpot" with empty text, so its label is hidden.
                return new FortuneWheelElement("jackpot", string.Empty);
            }

            // Only the first reward is shown. A count of 1 gives empty text, which hides the
            // label, and any other count shows the localized count.
            var reward = template.Rewards[0];
            var model = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT, 50f);
            var icon = model.Icon;
            var text = reward.Count == 1 ? string.Empty : model.Count.Localize();
            return new FortuneWheelElement(icon, text);
        }

        private void UpdateData(int index, string rewardId)
        {
            var template = GameSession.GameData.FortuneWheelTemplates.First(elementTemplate =>
                elementTemplate.Id.Equals(rewardId));

            // The index is stored as given; it is not derived from the template found above.
            int targetIndex = index;

            Data = new FortuneWheelUIModel()
            {
                Template = template,
                RewardIndex = targetIndex,
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clearing Data makes the next stop click fetch the index and reward again from
            // FortuneWheelManager.
            Data = null;
        }

        private void Update()
        {
            if (Fsm != null)
            {
                Fsm.Update();
            }
        }

        private int GetTargetIndex()
        {
            return Data.RewardIndex;
        }

        [UIAction, Button]
        public void OnStopClick()
        {
            SendAnalyticsEvent("BUTTON_CLICK");
            GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());
            // Data is null after the parameterless Initialize or after a disable. The current
            // index and reward then come from FortuneWheelManager, after the validate command has
            // run.
            if (Data == null)
            {
                UpdateData(FortuneWheelManager.GetCurrentRewardIndex(GameSession.GameData, GameSession.PlayerProgress), FortuneWheelManager.GetCurrentReward(GameSession.GameData, GameSession.PlayerProgress).Id);
            }
            GameSession.FSM.State.PlayButtonSound();
            // The completion callback only logs. Deceleration passes it on to Stopped.
            Fsm.SetState(new Deceleration(new FortuneWheelData(this), () =>
            {
                Debug.Log("Stoped");
            }));
        }

        [UIAction]
        public void OnTakeClick()
        {
            SendAnalyticsEvent("SUCCESS");
            GameSession.CommandProcessor.Execute(new SetFortuneWheelUsedCommand());
        }

        [UIAction]
        public void ExitButton()
        {
            GameSession.FSM.State.PlayButtonSound();
            // Forwards to the current state. Acceleration closes the window and resumes the event
            // chain, while Init and Deceleration ignore the click.
            Fsm.OnDarkVeilClick();
        }

        [Button]
        public void SpinTheWheel()
        {
            SendAnalyticsEvent("ICON_CLICK");
            // Init switches to Acceleration inside its own OnEnter, so this starts the spin.
            Fsm.SetState(new Init(new FortuneWheelData(this)));
        }

        public void SendAnalyticsEvent(string action)
        {
            var model = new OfferAnalyticsModel("FORTUNE_WHEEL", 0);
            // The level sent is currentLevelIndex + 1, so an index of 4 is reported as 5.
            var offerEvent = new OfferEvent(model, action, GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                "",
                0);
            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }

        private void NewSectorEnterSound()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.fortune_wheel_new_sector, 1f));
        }

        [UIAction]
        public void OnFsmDarkVeilClick()
        {
            Fsm.OnDarkVeilClick();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The window is destroyed once closed, not kept hidden.
            Destroy();
        }
    }
}
