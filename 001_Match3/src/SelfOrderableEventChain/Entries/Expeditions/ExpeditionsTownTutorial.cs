/*
 * Tutorial chain entry that leads the player from the town to the expedition start window. On
 * first entry it marks the tutorial as started, tracks the initial step and shows a tutorial
 * overlay. If the tutorial was already started, it opens the start/stop window directly. A click
 * on the expedition widget closes the overlay and opens that window with only the Play button
 * clickable. Tracking records the widget and play steps, and leaving the entry clears the started
 * flag.
 */
using System;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI;
using UI.ExpeditionPopups;
using Utils;

namespace SelfOrderableEventChain.Entries.Expeditions
{
    /// <summary>
    /// Resumed by a StandardChainResumer.
    /// </summary>
    internal class ExpeditionsTownTutorial : ChainEntry<StandardChainResumer>
    {
        /// <summary>
        /// Checkpoint and step names passed to the tracker.
        /// </summary>
        public const string CHECKPOINT_TOWN_TUTORIAL = "town_tutorial";

        public const string STEP_INITIAL = "initial";
        public const string STEP_WIDGET = "widget";
        public const string STEP_PLAY = "play";

        private readonly ExpeditionModel _model;
        /// <summary>
        /// Tutorial overlay; null until its asynchronous creation completes.
        /// </summary>
        private ExpeditionsTownTutorialUI _tutorialShadow;

        public ExpeditionsTownTutorial(ExpeditionModel model)
            : base(ChainEntryId.tutorial_EXPEDITIONS)
        {
            this._model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // TutorialInitiate separates a first entry, which shows the overlay, from a repeat
            // entry, which goes straight to the start window.
            if (!_model.TutorialInitiate)
            {
                _model.TutorialInitiate = true;

                _model.Tracker.TrackTutorial(CHECKPOINT_TOWN_TUTORIAL, STEP_INITIAL);

                UiManager.CreateUI<ExpeditionsTownTutorialUI>(GameSession,
                    UIPath.FromPath<ExpeditionsTownTutorialUI>("Assets/Events/Expedition/" + _model.TemplateID +
                                                               "/Prefabs/UI/Tutorial/PREF_UI_ExpeditionsTownTutorialUI.prefab"),
                    ui =>
                    {
                        _tutorialShadow = ui;
                        _tutorialShadow.Initialize(_model);
                        _tutorialShadow.InstantShow();
                    });
            }
            else
            {
                OpenStartStopWindow();
            }
        }

        public override void OnUIEvent(UIEventBase e)
        {
            base.OnUIEvent(e);

            if (e is WidgetEvent)
            {
                var we = e as WidgetEvent;

                // Only a clicked ExpeditionWidget advances the tutorial; the overlay is closed if
                // it has been created.
                if (we.Type == "WidgetEvent.CLICKED" && we.Widget is ExpeditionWidget)
                {
                    if (_tutorialShadow != null)
                    {
                        _tutorialShadow.Close();
                    }

                    OpenStartStopWindow();
                }
            }
        }

        void OpenStartStopWindow()
        {
            // The window is opened in "start" mode, and the widget step is tracked when it is
            // obtained. A handler on OnPlay tracks the play step when Play is pressed.
            _model.UIHelper.GetStartStopUI(ui =>
            {
                _model.Tracker.TrackTutorial(CHECKPOINT_TOWN_TUTORIAL, STEP_WIDGET);

                ui.OnPlay += () =>
                {
                    _model.Tracker.TrackTutorial(CHECKPOINT_TOWN_TUTORIAL, STEP_PLAY);
                };

                ui.Initialize(_model, "start");

                // Shows the hand pointer, limits clicks to the Play button and disables physical
                // closing, so Play is the only way forward.
                ui.TUTORIAL_TEMP_Hand.SetActive(true);
                ui.SetClickFilter(ui.PlayButton.gameObject);
                ui.SetPhysicalClosable(false);

                ui.ShowWindow();
            });
        }

        public override void OnExit()
        {
            base.OnExit();
            // Resetting the flag means a later entry of this tutorial shows the overlay again.
            this._model.TutorialInitiate = false;
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
