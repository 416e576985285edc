/*
 * Main town HUD built on HUDUIBase. Initialize sets up the safe area and the ruby, life and
 * premium widgets. It injects a widget for every loadable-content model except
 * ExpeditionRegularOffer, and sets the fortune wheel and converting offer widgets from current
 * state. It then shows the play button with the level number and the Cryptex marker. After that,
 * UI events inject or reject these widgets as content starts or finishes, the wheel state changes
 * or the offer changes. The play button either opens level selection or runs the Cryptex tutorial
 * chain.
 */
using System;
using Weldavo.Core.ComponentProxy;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using ConvertingOffer;
using Events;
using Events.UIEvents;
using Events.UIEvents.Town;
using JetBrains.Annotations;
using Match3;
using Offers.ConvertingOffer;
using Town;
using UI.ConvertingOfferUI;
using UI.Common.Timer;
using UI.Components.Module;
using UI.GetLivesUI;
using UI.SafeArea;
using UI.Widgets;
using UI.Widgets.FortuneWheel;
using UI.Widgets.Premium;
using UI.Widgets.Ruby;
using UnityEngine;
using LoadableContent.Core;
using Utils;
using UI.Components.TweenIn;
using LoadableContent.Cryptex;
using SelfOrderableEventChain.Entries.Cryptex;

namespace UI.TownMainUI
{
    public class TownMainUI : HUDUIBase
    {
        public PremiumWidgetUI PremiumWidget;
        public PlayButtonComponentProxy PlayButton;
        public GameObject PlayButtonInactive;

        public SafeAreaModule SafeAreaModule;

        public RectTransform Overlay;

        public override void Initialize()
        {
            base.Initialize();
            SafeAreaModule.Initialize(GameSession.DeviceManager.IsIPhoneX);

            RubyWidget.SetGameSession(GameSession);
            // Clicking the ruby widget plays the button sound and then raises OpenBankWindowEvent.
            RubyWidget.Initialize("default", true, () =>
            {
                GameSession.FSM.State.PlayButtonSound();
                UIEventManager.OnEvent(new OpenBankWindowEvent());
            });

            LifeWidget.SetGameSession(GameSession);

            // The lives state is read once here and captured by the click handler below, so every
            // click checks that same object.
            var livesState = GameSession.PlayerProgress.LivesState;

            LifeWidget.Initialize(() =>
            {
                GameSession.FSM.State.PlayButtonSound();

                // With infinite lives, a click only plays the sound.
                if (livesState.IsInfiniteLives())
                {
                    return;
                }

                // At maximum lives the small lives window opens; otherwise the full GetLivesUI
                // opens.
                if(livesState.IsMaxLives())
                {
                    UiManager.GetOrCreateUi<GetLivesMiniUI>(GameSession).Initialize(livesState).ShowWindow();
                }
                else
                {
                    UiManager.GetOrCreateUi<GetLivesUI.GetLivesUI>(GameSession).Initialize(livesState).ShowWindow();
                }
                
            }, livesState);

            PremiumWidget.SetGameSession(GameSession);
            PremiumWidget.Initialize();

            var models = GameSession.ContentManager.GetModels<LCModel>();

            foreach (var m in models)
            {
                // The same template is skipped in OnUiEvent, so start and finish events never add
                // this widget either.
                if(m.TemplateID == "ExpeditionRegularOffer") continue;

                var module = m.GetWidget();
                InjectWidget(module);
            }
            
            UpdateWidgetFW(FortuneWheelManager.GetState(GameSession));
            
            UpdateWidgetCO(GameSession.PlayerProgress.ConvertingOfferState.curOffer_new);

            PlayButton.gameObject.SetActive(true);
            PlayButtonInactive.SetActive(false);
            // The label comes from GetCurrentLevel, not directly from the raw progress index.
            PlayButton.text = GetCurrentLevel(GameSession).ToString();

            UpdateCryptexLabel();
        }

        public void UpdateCryptexLabel()
        {
            // Casts to the manual proxy to reach the component, and checks that the component
            // exists first. The marker is active exactly when a CryptexModel is present.
            if (((ComponentProxyManual<PlayButtonComponent>)PlayButton).IsComponentExists)
            {
                ((ComponentProxyManual<PlayButtonComponent>)PlayButton).Component.Cryptex.gameObject.SetActive(GameSession.ContentManager.GetModel<CryptexModel>() != null);
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            switch (e)
            {
                case ContentEvent contentEvent:
                    if(contentEvent.Model.TemplateID == "ExpeditionRegularOffer") break;
                    UpdateWidgetLC(contentEvent);
                    break;
                case FortuneWheelStateChange state:
                    UpdateWidgetFW(state.State);
                    break;
                case ConvertingOfferEvent offer:
                    UpdateWidgetCO(offer.Offer);
                    break;
            }
        }

        private void UpdateWidgetLC(ContentEvent @event)
        {
            // Only the START and FINISH type strings are handled; any other content event type
            // does nothing.
            if (@event.Type == "ContentEvent.START")
            {
                InjectWidget(@event.Model.GetWidget());
                if (@event.Model is CryptexModel)
                {
                    ((ComponentProxyManual<PlayButtonComponent>)PlayButton).Component.Cryptex.gameObject.SetActive(true);
                }
            }

            if (@event.Type == "ContentEvent.FINISH")
            {
                RejectWidget(@event.Model.GetWidget());
                if (@event.Model is CryptexModel)
                {
                    ((ComponentProxyManual<PlayButtonComponent>)PlayButton).Component.Cryptex.gameObject.SetActive(false);
                }
            }
        }

        private void UpdateWidgetFW(FortuneWheelStateEnum state)
        {
            ModuleInjection injection = new FortuneWheelWidgetInjection
            (
                state,
                "Prefabs/UI/Widgets/" + typeof(FortuneWheelWidget).Name,
                "side_widgets",
                typeof(FortuneWheelWidget).Name
            );

            // Active and Finished both keep the widget, Inactive removes it, and any other value
            // leaves it unchanged.
            switch (state)
            {
                case FortuneWheelStateEnum.Active:
                case FortuneWheelStateEnum.Finished:
                    InjectWidget(injection);
                    break;
                case FortuneWheelStateEnum.Inactive:
                    RejectWidget(injection);
                    break;
            }
        }

        private void UpdateWidgetCO(ActiveConvertingOffer offer)
        {
            ModuleInjection injection = new ConvertingOfferWidgetInjection
            (
                offer,
                "Prefabs/UI/Widgets/" + typeof(ConvertingOfferWidget).Name,
                "side_widgets",
                typeof(ConvertingOfferWidget).Name
            );

            // A null offer or an inactive offer removes the widget.
            if (offer != null && offer.IsActive)
            {
                InjectWidget(injection);
            }
            else
            {
                RejectWidget(injection);
            }
        }

        #region Utility

        private static int GetCurrentLevel(GameSession gameSession)
        {
            // The level shown is whatever CurrentIndexAsView returns for the current level index
            // with the second argument 10.
            var converter = new PlayerProgressToTownConverter(gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, 10);

            return converter.CurrentIndexAsView();
        }

        #endregion

        public override Transform GetTargetTransformByItemType(RewardType type, string id)
        {
            switch (type)
            {
                case RewardType.Item:
                case RewardType.InfiniteItem:
                case RewardType.PuzzleBox:
                    // For item-like rewards, id must not be null because Equals is called on it.
                    // Ruby ids fly to the ruby widget; any other id flies to the play button.
                    if (!id.Equals(Constants.Items.Ruby)) return ((ComponentProxyManual<PlayButtonComponent>)PlayButton).transform;
                    return RubyWidget.GetVisualPivot();
                case RewardType.Life:
                case RewardType.InfiniteLives:
                    return LifeWidget.GetVisualPivot();
                default:
                    return ((ComponentProxyManual<PlayButtonComponent>)PlayButton).transform;
            }
        }

        #region UI Actions

        [UIAction]
        public void OnPlayClick()
        {
            // When this flag is true, or there is no CryptexModel, or its tutorial is complete or
            // initiated, level selection opens. Otherwise the Cryptex tutorial chain runs instead.
            var isLastLevelReached = GameSession.PlayerProgress.NeedInitialTutorial();
            var model = GameSession.ContentManager.GetModel<CryptexModel>();

            if (isLastLevelReached || model == null || model.TutorialComplete || model.TutorialInitiate)
            {
                UIEventManager.OnEvent(
                    new OpenSelectLevelEvent(
                        !isLastLevelReached,
                        Match3ContextType.Saga,
                        StartBoosterType.None,
                        false));

                GameSession.FSM.State.PlayButtonSound();
            }
            else
            {
                // The chain is cleared before the CryptexTutorial entry is added and then
                // executed.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new CryptexTutorial(model));
                GameSession.EventChainManager.ExecuteChain();
            }
        }

        #endregion
    }
}
