/*
 * Briefing popup for an expedition match-3 level. Initialize builds goal models from the level's
 * sorted tasks, sets the header and the booster slots, and prebuilds the play action. Play either
 * closes the popup and enters match-3 with the selected boosters, or opens the lives UI when the
 * start check fails. On close, it reports to the expedition session. It then exits match-3 or runs
 * the close callback, depending on whether a match-3 scene exists and whether play was pressed.
 * Initialize must run before OnClickPlay, because the play action is built there and dropped on
 * disable.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.Analytics;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Match3;
using Events.UIEvents.Town;
using Expeditions.Map.Events;
using LoadableContent.Core;
using LoadableContent.Expeditions.Resources;
using Match3;
using UI;
using UI.Components.Module;
using UI.Core.Popup;
using UI.Modules.LevelGoals;
using UI.Widgets;
using UnityEngine;
using UnityEngine.Events;
using Utils;

#endregion

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionsSelectLevelUI : ExpeditionsPopup
    {
        public LocalizedTextModule HeaderLocalizer;
        public global::UI.Modules.LevelGoals.LevelGoalsViewComponent LevelGoals;
        public Animator PlayButtonAnimator;

        /// <summary>
        /// Built in InitializeGoals and cleared in OnDisable. OnClickPlay runs it through
        /// InvokeSafe.
        /// </summary>
        private Action _onClickAction;
        public List<global::UI.ExitLevelUI.SelectLevelUI.StartBoosterSlotUI> startBoostersSlots;

        public UIEventsContainer closeCallback;
        /// <summary>
        /// Set only when play passes the start check, so that OnClosed skips ExitMatch3 while the
        /// level is being entered. It is reset on every Initialize.
        /// </summary>
        private bool _match3SceneLoadingAtClose;
        private Match3ContextBase _context;
        
        public GameObject TUTORIAL_TEMP_Hand;

        public ExpeditionModel Model;
        public GameObject Content;

        public void Initialize(Match3ContextBase context, ExpeditionModel model, StartBoosterType boosterToSelect = StartBoosterType.None)
        {
            Model = model;
            Initialize(model);
            _match3SceneLoadingAtClose = false;
            _context = context;
            var data = context.LevelStructure;
            // Most goals show the task amount. Gold bar, ingredient, jam and donut tasks instead
            // show level-wide counts from the level structure; for example, a REMOVE_GOLDBAR task
            // shows GetUndertileCount.
            var models = data.GetLevelTasksData().GetSorted().ToArray().Select((task, i) =>
            {
                var icon = LevelTaskIconsMap.GetIconId(task.Type, task.BonusType, task.Color);
                var count = task.Amount.ToString();
                if (task.Type == LevelTaskType.REMOVE_GOLDBAR)
                    count = data.GetUndertileCount().ToString();
                else if (task.Type == LevelTaskType.RELEASE_INGRIDIENT)
                    count = data.GetReleaseIngridientsCount().ToString();
                else if (task.Type == LevelTaskType.SPREAD_JAM)
                    count = data.GetCellCount().ToString();
                else if (task.Type == LevelTaskType.RELEASE_DONUTS)
                    count = data.GetDonutsCount().ToString();

                return new global::UI.Modules.LevelGoals.LevelGoalModel(icon, count, false);
            }).ToList();

            InitializeGoals(models);
            // This runs after InitializeGoals, whose ResetBoosters deselects every slot, so the
            // requested booster stays selected.
            if (boosterToSelect != StartBoosterType.None)
            {
                startBoostersSlots.FirstOrDefault(a => a.type == boosterToSelect).TrySelect();
            }

            // OnTweenedIn becomes the tween-in callback. It sends SelectLevelUIInitialized to the
            // expedition session when one exists.
            OnTweenIn = OnTweenedIn;
        }

        private void OnTweenedIn()
        {
            Model.ExpeditionSession?.SendEvent(new SelectLevelUIInitialized());
        }


        private void InitializeGoals(List<global::UI.Modules.LevelGoals.LevelGoalModel> goals)
        {
            SetLevelGoals(goals);
            // The header shows the level index plus one, so index 4 reads as level 5.
            SetHeader(_context.LevelStructure.GetLevelInd() + 1);
            PlayButtonAnimator.Play("Rise");

            _onClickAction = () =>
            {
                // Only selected slots become start boosters, each flagged with whether its slot
                // has a free one.
                var startBoosters = new StartBoostersInfo();
                foreach (var startBoosterSlot in startBoostersSlots)
                {
                    if (startBoosterSlot.IsSelected)
                    {
                        startBoosters.selectedBoosters.Add(new StartBooster(startBoosterSlot.type,
                            startBoosterSlot.HasFree()));
                    }
                }

                var command = new StartMatch3Command(GameSession, startBoosters.selectedBoosters, _context);
                // When CheckFast fails, the player sees the lives window instead, built from the
                // context's lives state.
                if (command.CheckFast(GameSession.GameData, GameSession.PlayerProgress))
                {
                    // Set before Close, because OnClosed reads it to decide whether to exit
                    // match-3.
                    _match3SceneLoadingAtClose = true;
                    Close(() =>
                    {
                        // Inside the close callback, every active LCModel gets OnLevelStart before
                        // the match-3 scene is entered.
                        _context.GetActiveContentModels<LCModel>().Do_iter(model => { model.OnLevelStart(_context); });
                        _context.EnterMatch3(startBoosters);
                    });
                }
                else
                {
                    Model.UIHelper.GetLivesUI(ui =>
                    {
                        ui.Initialize(Model, _context.GetLivesState().LivesState).ShowWindow();
                    });
                }
            };

            // Slots are initialized with the session and context, then all are deselected so that
            // a previous selection does not carry over.
            InitializeBoosters();
            ResetBoosters();
        }


        private void InitializeBoosters()
        {
            startBoostersSlots.Do(a => { a.Init(GameSession, _context); });
        }

        private void ResetBoosters()
        {
            startBoostersSlots.Do(a => { a.SetSelected(false); });
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The play action is rebuilt only by Initialize.
            _onClickAction = null;
        }

        private void SetHeader(int level)
        {
            HeaderLocalizer.UpdateKey("popup.brief.level", level.ToString());
        }

        private void SetLevelGoals(List<global::UI.Modules.LevelGoals.LevelGoalModel> models)
        {
            LevelGoals.Spawn(models);
        }

        [UIAction]
        public void OnClickPlay()
        {
            // The first-session funnel step is logged only for the level with Id 0.
            if (GameSession.firstSession && _context.LevelStructure.Id == 0)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.FirstLevelPlayClicked));    
            }
            
            PlayButtonSound();

            UIEventManager.OnEvent(new SelectLevelPlayButtonClicked());
            PopupWillClose();
            _onClickAction.InvokeSafe();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            if (e is ItemCountChangedEvent)
            {
                startBoostersSlots.Do(a => { a.OnItemCountChanged(e as ItemCountChangedEvent); });
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // If the tutorial hand is still visible when the popup closes, the play-click tutorial
            // step is tracked.
            if (TUTORIAL_TEMP_Hand.gameObject.activeSelf)
                Model.Tracker.TrackTutorial("level_ui", "play_click");
            _context.GetActiveContentModel<ExpeditionModel>().ExpeditionSession?.SendEvent(new SelectLevelUIClosed());
            ResetBoosters();
            // With a match-3 scene present, closing without pressing play exits match-3. Without
            // one, the close callback runs once and is nulled so it cannot run again.
            if (M3Core.HaveInstance)
            {
                if (!_match3SceneLoadingAtClose)
                    GameSession.Match3ContextKeeper.Current.ExitMatch3();
            }
            else
            {
                if (closeCallback != null)
                {
                    closeCallback.Execute();
                    closeCallback = null;
                }
            }
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            PopupWillClose();
            // Outside a match-3 scene, dismissing the popup also clears the kept match-3 context;
            // cancel does the same.
            if(!M3Core.HaveInstance)
                GameSession.Match3ContextKeeper.ClearContext();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            PopupWillClose();
            if(!M3Core.HaveInstance)
                GameSession.Match3ContextKeeper.ClearContext();
        }

        private void PopupWillClose()
        {
            // Play, veil and cancel all send this rejection of the character overlay before the
            // popup closes.
            UIEventManager.OnEvent(new RejectOverlayUI(new ExpeditionCharacterInjection(Model, "CharacterOverlay", "Overlay")));
        }
    }
}
