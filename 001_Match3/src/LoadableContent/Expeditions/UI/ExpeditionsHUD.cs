/*
 * Runs the expedition map HUD. Initialize stores the model and session, then wires the lives,
 * ruby, energy, stars, quests and dynamite widgets to open their windows or the energy panel.
 * Later UI events drive changes: a failed energy use opens the energy bank, a zero energy
 * consumption opens the energy panel, and resource and star fly events animate toward widget
 * pivots. Regular-offer content starting or finishing injects or removes offer widgets.
 * UpdatePanelsAvailability shows or hides each widget according to the session's tutorial manager,
 * and the handlers read the model and session stored by Initialize.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Utils;
using Expeditions.Managers;
using Expeditions.Map.Events;
using Expeditions.Resources;
using Expeditions.Tutorial;
using TutorialManager = Expeditions.Tutorial.TutorialManager;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Events;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI.EnergyBank;
using LoadableContent.Expeditions.UI.ResourcesAnimation;
using LoadableContent.RegularOffer;
using LoadableContent.RegularOffer.UI;
using Match3;
using System;
using UI;
using UI.Components.Module;
using UI.GetLivesUI;
using UI.TownMainUI;
using UI.Widgets;
using UI.Widgets.Mail;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionsHUD : HUDUIBase
    {
        private ExpeditionModel _expeditionModel;

        public EnergyValueWidget EnergyWidget;

        public ExpeditionValueWidget StarsWidget;

        public QuestsWidget QuestsWidget;

        public PlayButtonComponentProxy PlayButton;

        public DynamitesPanel DynamitesPanel;

        public EnergyPanel EnergyPanel;

        public GameObject SettingsBtn;

        public GameObject HomeBtn;

        public ResourcesFlyAnimator ResourcesFlyAnimator;

        /// <summary>
        /// Session for this map; it supplies map resources and the tutorial manager, and it
        /// receives the fly-finished event.
        /// </summary>
        private ExpeditionSession _expeditionSession;

        /// <summary>
        /// Fallback fly target for rewards that have no dedicated widget.
        /// </summary>
        public Transform PlayVisualPivot;

        public FlyEffectController StartFlyController;

        public void Initialize(ExpeditionModel expeditionModel, ExpeditionSession expeditionSession)
        {
            _expeditionModel = expeditionModel;
            _expeditionSession = expeditionSession;
            base.Initialize();

            LifeWidget.SetGameSession(GameSession);
            // Tapping lives plays the sound and opens the get-lives window only while lives are
            // not infinite. The same LivesState goes to the widget and to the window.
            LifeWidget.Initialize(delegate
            {
                GameSession.FSM.State.PlayButtonSound();
                if (!expeditionModel.ExpeditionData.LivesState.IsInfiniteLives())
                {
                    _expeditionModel.UIHelper.GetLivesUI(delegate (ExpeditionsGetLivesUI ui)
                    {
                        ui.Initialize(expeditionModel, expeditionModel.ExpeditionData.LivesState);
                        ui.ShowWindow();
                    });
                }
            }, expeditionModel.ExpeditionData.LivesState);

            RubyWidget.SetGameSession(GameSession);
            // Ruby taps play the sound and try to open the expedition bundle bank for this model.
            RubyWidget.Initialize(_expeditionModel.ID, true, delegate
            {
                GameSession.FSM.State.PlayButtonSound();
                global::UI.Bank.BundleBankUI.ExpeditionsBundleBankUI.TryOpenBank(GameSession, _expeditionModel);
            });

            // The first callback opens the energy panel only while energy is below max. The second
            // hides the panel with byMissClick false, plays the sound, then opens the energy bank.
            EnergyWidget.Initialize(_expeditionModel.ExpeditionData.Energy, delegate
            {
                if (!_expeditionModel.ExpeditionData.Energy.IsMax())
                {
                    ShowEnergyPanel(_expeditionModel);
                }
            }, delegate
            {
                HideEnergyPanel(false);
                GameSession.FSM.State.PlayButtonSound();
                ShowEnergyBankUI(expeditionModel);
            });

            QuestsWidget.Initialize(GameSession, _expeditionSession);

            // The stars widget shows the Stars resource value. Tapping it opens the stars window
            // for the session; its third argument is null.
            StarsWidget.Initialize(_expeditionModel.ResourcesManager.GetResourceValue(ExpeditionResource.Stars), delegate
            {
                GameSession.FSM.State.PlayButtonSound();
                _expeditionModel.UIHelper.GetStarsUI(delegate (ExpeditionsStarsUI ui)
                {
                    ui.Initialize(_expeditionSession);
                    ui.ShowWindow();
                });
            }, null);

            DynamitesPanel.Initialize(expeditionSession);
            // Dynamites start visible, and the energy panel starts hidden with byMissClick false.
            DynamitesPanel.SetState(global::LoadableContent.Expeditions.UI.DynamitesPanel.State.Visible);
            EnergyPanel.Hide(false);

            // The button shows the next level number, so with 4 levels complete it reads 5. When
            // every level is complete the text is left as is, and UpdatePanelsAvailability hides
            // the button.
            if (CanShowPlayButton())
            {
                PlayButton.text = (_expeditionModel.ExpeditionData.LevelsComplete + 1).ToString();
            }

            // Offers already running at start are injected here. Later starts and finishes arrive
            // as ContentEvent in OnUiEvent.
            foreach (RegularOfferModel model in GameSession.ContentManager.GetModels<RegularOfferModel>())
            {
                if (model.TemplateID == "ExpeditionRegularOffer")
                {
                    InjectWidget(model.GetWidget(), UpdatePanelsAvailability);
                }
            }

            // Called even when no offer was injected, so tutorial gating reaches all the fixed
            // widgets.
            UpdatePanelsAvailability();
        }

        /// <summary>
        /// True while LevelsComplete is below the provider's level count. For example, 9 of 10
        /// gives true and 10 of 10 gives false.
        /// </summary>
        private bool CanShowPlayButton()
        {
            return _expeditionModel.ExpeditionData.LevelsComplete < _expeditionModel.Match3LevelsProvider.GetLevelsCount();
        }

        private void ShowEnergyBankUI(ExpeditionModel expeditionModel)
        {
            expeditionModel.UIHelper.GetEnergyBankUI(delegate (EnergyBankUI ui)
            {
                ui.Initialize(expeditionModel, expeditionModel.ExpeditionConfig.EnergyBank);
                ui.ShowWindow();
            });
        }

        /// <summary>
        /// A panel that is already visible is re-initialized and shown again only when isFree is
        /// set; otherwise the call does nothing. Buying hides the panel, then runs buyCallback
        /// through CallSafe.
        /// </summary>
        public void ShowEnergyPanel(ExpeditionModel expeditionModel, Action buyCallback = null, bool isFree = false)
        {
            if (!EnergyPanel.IsVisible() || isFree)
            {
                EnergyPanel.Initialize(expeditionModel, expeditionModel.ExpeditionData.Energy, delegate
                {
                    HideEnergyPanel(false);
                    buyCallback.CallSafe();
                }, isFree);
                EnergyPanel.Show();
            }
        }

        /// <summary>
        /// Skips Hide when the panel is already hidden. byMissClick is true from the click-outside
        /// handlers and false from the energy bank paths.
        /// </summary>
        private void HideEnergyPanel(bool byMissClick)
        {
            if (!EnergyPanel.IsVisible())
            {
                return;
            }
            EnergyPanel.Hide(byMissClick);
        }

        public override void OnSettingsClicked()
        {
            UIEventManager.OnEvent(new OpenExpeditionsSettingsWindowEvent(_expeditionSession));
            GameSession.FSM.State.PlayButtonSound();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            switch (e)
            {
                case ExpeditionEventWrapper eventWrapper:
                    switch (eventWrapper.ExpeditionEvent)
                    {
                        // A failed energy use opens the energy bank directly. An EnergyConsumed
                        // whose Value is zero or less opens the energy panel instead.
                        case UseEnergyFailed _:
                            ShowEnergyBankUI(_expeditionModel);
                            break;
                        case EnergyConsumed value:
                            if (value.Value <= 0)
                            {
                                ShowEnergyPanel(_expeditionModel);
                            }
                            break;
                    }
                    break;
                case ExpeditionResourcesFlyEvent expeditionResourcesFlyEvent:
                    // The resolver maps each flying resource name to its target transform. The
                    // finish callback sends ResourceFlyAnimationFinished to the session.
                    ResourcesFlyAnimator.Play(expeditionResourcesFlyEvent.Position, expeditionResourcesFlyEvent.Container, delegate (string resource)
                    {
                        // Expedition resource names are tried first. Enum.TryParse also accepts
                        // numeric strings, so "3" parses here too. A resource matching any map
                        // dynamite charge goes to the chargeable dynamite, known resources go to
                        // their widgets, and any other goes to the quests widget.
                        if (Enum.TryParse<ExpeditionResource>(resource, out var result))
                        {
                            foreach (DynamiteCharge dynamiteCharge in _expeditionSession.MapResources.DynamiteCharges)
                            {
                                if (dynamiteCharge.Resource == result)
                                {
                                    return DynamitesPanel.DymamiteChargeable.GetVisualPivot();
                                }
                            }

                            switch (result)
                            {
                                case ExpeditionResource.Energy:
                                    return EnergyWidget.GetVisualPivot();
                                case ExpeditionResource.Dynamite:
                                    return DynamitesPanel.Dymamite.GetVisualPivot();
                                case ExpeditionResource.ChargeableDynamite:
                                    return DynamitesPanel.DymamiteChargeable.GetVisualPivot();
                                case ExpeditionResource.Stars:
                                    return StarsWidget.GetVisualPivot();
                                default:
                                    return QuestsWidget.GetVisualPivot();
                            }
                        }

                        // Names that parse only as a RewardType use the reward routing, with the
                        // name itself passed as id. Anything else flies to the animator's own
                        // Target.
                        if (Enum.TryParse<RewardType>(resource, out var result2))
                        {
                            return GetTargetTransformByItemType(result2, resource.ToString());
                        }

                        return ResourcesFlyAnimator.Target;
                    }, delegate
                        {
                            _expeditionSession.SendEvent(new ResourceFlyAnimationFinished());
                        });
                    break;
                case ExpeditionStarFlyEvent expeditionStarFlyEvent:
                    // The effect uses the stars widget pivot's world position and the event
                    // position, and passes the event's count and callback to the controller.
                    StartFlyController.Play(StarsWidget.GetVisualPivot().position, expeditionStarFlyEvent.Position, expeditionStarFlyEvent.Count, expeditionStarFlyEvent.Callback);
                    break;

                // Only regular offers with this template are tracked. A START injects the offer
                // widget and a FINISH removes it, matching the startup loop in Initialize.
                case ContentEvent contentEvent:
                    if (contentEvent.Model.TemplateID == "ExpeditionRegularOffer")
                    {
                        if (contentEvent.Type == "ContentEvent.START")
                        {
                            InjectWidget(contentEvent.Model.GetWidget(), UpdatePanelsAvailability);
                        }
                        if (contentEvent.Type == "ContentEvent.FINISH")
                        {
                            RejectWidget(contentEvent.Model.GetWidget());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Item-like rewards route by id: rubies go to the ruby widget, the EEDynamite and
        /// EEChargeableDynamite item names go to their dynamite slots, and the rest go to the play
        /// pivot. Lives go to the life widget, and every other reward type falls back to the play
        /// pivot.
        /// </summary>
        public override Transform GetTargetTransformByItemType(RewardType type, string id)
        {
            switch (type)
            {
                case RewardType.PuzzleBox:
                case RewardType.Item:
                case RewardType.InfiniteItem:

                    if (id.Equals(Utils.Constants.Items.Ruby))
                    {
                        return RubyWidget.GetVisualPivot();
                    }

                    if (id.Equals(Enum.GetName(typeof(ItemType), ItemType.EEDynamite)))
                    {
                        return DynamitesPanel.Dymamite.GetVisualPivot();
                    }

                    if (id.Equals(Enum.GetName(typeof(ItemType), ItemType.EEChargeableDynamite)))
                    {
                        return DynamitesPanel.DymamiteChargeable.GetVisualPivot();
                    }

                    return PlayVisualPivot.transform;
                case RewardType.Life:
                case RewardType.InfiniteLives:
                    return LifeWidget.GetVisualPivot();
                default:
                    return PlayVisualPivot.transform;
            }
        }

        [UIAction]
        public void OnPlayClick()
        {
            // Opens level selection in the Expeditions context with no start booster.
            UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Expeditions, StartBoosterType.None, false));
            GameSession.FSM.State.PlayButtonSound();
        }

        [UIAction]
        public void OnExitClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            UIEventManager.OnEvent(new OpenExitExpeditionsPopupEvent(_expeditionModel));
        }

        protected override void UpdateWidgetMail(int count)
        {
            // The injection is rebuilt on each call from the template's MailWidget prefab path. A
            // positive count injects it, and zero or less removes the matching injection.
            ModuleInjection injection = new MailWidgetInjection(count, "Assets/Events/Expedition/" + _expeditionModel.TemplateID + "/Prefabs/UI/Widgets/" + typeof(MailWidget).Name + ".prefab", "side_widgets", typeof(MailWidget).Name, _expeditionModel);
            if (count > 0)
            {
                InjectWidget(injection, UpdatePanelsAvailability);
                return;
            }

            RejectWidget(injection);
        }

        public override void OnClickedOnChildElement(GameObject element)
        {
            base.OnClickedOnChildElement(element);

            // GetComponentInParent also checks the element itself. Clicks inside the energy panel
            // or on the energy widget keep the panel open, and a click on any other child closes
            // it as a miss-click.
            if (element.GetComponentInParent<EnergyPanel>() != EnergyPanel
                && element.GetComponentInParent<ExpeditionValueWidget>() != EnergyWidget)
            {
                HideEnergyPanel(true);
            }
        }

        public override void OnClickedNotOnChildElement()
        {
            base.OnClickedNotOnChildElement();
            HideEnergyPanel(true);
        }

        public void UpdatePanelsAvailability()
        {
            // Without a session or tutorial manager nothing changes, and widgets keep their
            // current active state.
            if (_expeditionSession == null || _expeditionSession.TutorialManager == null)
            {
                return;
            }

            // The three helpers apply IsWidgetAvailable to a GameObject, to a component's
            // GameObject, or to every widget GetWidgets returns for a type.
            Action<GameObject, TutorialManager.TutorialWidgetType> setIsActive_GO = delegate (GameObject go, TutorialManager.TutorialWidgetType type)
            {
                go.SetActive(_expeditionSession.TutorialManager.IsWidgetAvailable(type));
            };

            Action<Component, TutorialManager.TutorialWidgetType> setIsActive = delegate (Component component, TutorialManager.TutorialWidgetType type)
             {
                 setIsActive_GO(component.gameObject, type);
             };

            Action<Type, TutorialManager.TutorialWidgetType> setIsActiveByType = delegate (Type type, TutorialManager.TutorialWidgetType widgetType)
             {
                 GetWidgets(type).Do(delegate (Widget a)
                 {
                     setIsActive(a, widgetType);
                 });
             };

            setIsActive(QuestsWidget, TutorialManager.TutorialWidgetType.Quests);
            setIsActive(EnergyWidget, TutorialManager.TutorialWidgetType.Energy);
            setIsActive(StarsWidget, TutorialManager.TutorialWidgetType.Stars);
            setIsActive(RubyWidget, TutorialManager.TutorialWidgetType.Ruby);
            setIsActive(LifeWidget, TutorialManager.TutorialWidgetType.Life);
            setIsActive_GO(SettingsBtn, TutorialManager.TutorialWidgetType.Settings);
            setIsActive_GO(HomeBtn, TutorialManager.TutorialWidgetType.Home);
            setIsActive(DynamitesPanel.DymamiteChargeable, TutorialManager.TutorialWidgetType.ChargeableDynamite);
            setIsActive(DynamitesPanel.Dymamite, TutorialManager.TutorialWidgetType.Dynamite);
            setIsActiveByType(typeof(MailWidget), TutorialManager.TutorialWidgetType.Mail);
            setIsActiveByType(typeof(RegularOfferWidget), TutorialManager.TutorialWidgetType.RegularOffer);

            // The play button needs both an unfinished level and tutorial availability. Once all
            // levels are complete it stays hidden whatever the tutorial allows.
            if (CanShowPlayButton())
            {
                setIsActive(PlayButton, TutorialManager.TutorialWidgetType.Play);
            }
            else
            {
                PlayButton.gameObject.SetActive(false);
            }
        }
    }
}
