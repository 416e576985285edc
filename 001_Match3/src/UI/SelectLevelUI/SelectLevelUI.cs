/*
 * A level briefing window shown before a match-3 level. Initialize builds goal rows from the
 * context's level structure and numbers a row of level buttons. It can animate progress along
 * those buttons and prepares a play action, which either starts the level with the selected start
 * boosters or opens the lives window. Chest reward mode skips the goals, locks Play and Close, and
 * at the end of the animation replaces itself with a reward window. One group of objects is shown
 * per mode: chest reward, air balloon, story or normal.
 */
namespace UI.SelectLevelUI
{
    using System;
    using System.Collections.Generic;
    using Weldavo.Component;
    using Weldavo.Core;
    using Weldavo.Core.ComponentProxy.Common.Buttons;
    using Weldavo.Core.ComponentProxy.Common.Text;
    using Weldavo.Core.Extensions;
    using Welrafen.Analytics;
    using Welrafen.MCMU.GD;
    using DG.Tweening;
    using Match3;
    using Town.Management;
    using UI;
    using UI.Common.Buttons.LevelButton;
    using UI.Common.RewardModule;
    using UI.Components.Module;
    using UI.ExitLevelUI;
    using UI.ExitLevelUI.SelectLevelUI;
    using UI.GetLivesUI;
    using UI.Modules.LevelGoals;
    using UI.TownMainUI;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectLevelUI : WindowUIBase
    {
        public LocalizedTextModule HeaderLocalizer;
        public LevelGoalsViewComponentProxy LevelGoals;

        public ButtonComponentProxy PlayButton;

        /// <summary>
        /// Progress segments between the level buttons. Segment i-1 is shown when button i is
        /// reached, and an extra segment at index LevelButtons.Count is shown if it exists and the
        /// target fills every button.
        /// </summary>
        public List<Image> ProgressImages = new List<Image>();
        public List<LevelButtonComponentProxy> LevelButtons = new List<LevelButtonComponentProxy>();

        private Action _onClickAction;
        private MEC.CoroutineHandle _animationHandeler;
        public List<StartBoosterSlotUI> startBoostersSlots;
        
        public Animation chestAnim;
        public Events.UIEvents.UIEventsContainer closeCallback;
        /// <summary>
        /// Set by each call to the public Initialize. It switches on chest reward mode, which also
        /// makes IsAlwaysVisible return false.
        /// </summary>
        private bool showChestReward = false;

        public List<GameObject> gos_Normal;
        public List<GameObject> gos_ChestReward;
        public List<GameObject> gos_BonusLevel;
        public List<GameObject> gos_StoryLevel;
        
        
        public CanvasRendererTint chestRewardTint;
        public ButtonComponentProxy btnCloseProxy;

        private Match3.Match3ContextBase _context;

        /// <summary>
        /// Set to true just before closing to start a level, so that OnClosed does not call
        /// ExitMatch3. It is reset on each Initialize.
        /// </summary>
        private bool match3SceneLoadingAtClose = false;


        [SerializeField]
        private SelectLevelUIChestTooltip chestTooltip;

        public UIModuleInjector ModuleInjector;

        public override bool IsAlwaysVisible()
        {
            return !showChestReward;
        }
        
        /// <summary>
        /// Both current and from are level indices. The header shows current + 1 and the buttons
        /// are labelled starting from `from`. In chest mode this method returns right after the
        /// shared setup, so no goals, tutorial hook or booster preselection are set.
        /// </summary>
        public WindowUIBase Initialize(int current, int from, Match3.Match3ContextBase context, StartBoosterType boosterToSelect = StartBoosterType.None, bool showChestReward = false)
        {
            match3SceneLoadingAtClose = false;
            if (this.GameSession.PlayerProgress.AirBalloonState.IsActive())
                this.GameSession.PlayerProgress.AirBalloonState.TryInit();
            
            _context = context;
            
            this.showChestReward = showChestReward;
            
            if (this.showChestReward)
            {
                LevelsViewData levelsViewData = new LevelsViewData()
                {
                    Current = current,
                    From = from,
                };

                return Initialize(levelsViewData);
            }
            
            var data = context.LevelStructure;
            
            // Goals come from the sorted task list. For gold bar, ingredient, jam and donut tasks
            // the shown amount is a count taken from the level structure instead of task.Amount.
            var models = data.GetLevelTasksData()
                .GetSorted()
                .Select((task, i) =>
                {
                    var icon = LevelTaskIconsMap.GetIconId(task.Type, task.BonusType, task.Color);
                    var amount = task.Amount.ToString();

                    if (task.Type == LevelTaskType.REMOVE_GOLDBAR)
                    {
                        amount = data.GetUndertileCount().ToString();
                    }
                    else if (task.Type == LevelTaskType.RELEASE_INGRIDIENT)
                    {
                        amount = data.GetReleaseIngridientsCount().ToString();

                    }
                    else if (task.Type == LevelTaskType.SPREAD_JAM)
                    {
                        amount = data.GetCellCount().ToString();

                    }
                    else if (task.Type == LevelTaskType.RELEASE_DONUTS)
                    {
                        amount = data.GetDonutsCount().ToString();

                    }

                    var text = Welrafen.MCMU.Managers.LocaleManager.LocaleManager.Instance
                        .GetText("current.user.level.brifing.task.desc", amount);

                    return new LevelGoalModel(icon, text);
                })
                .ToList();
            // Runs once the window has tweened in and may show the start boosters tutorial for
            // this context.
            onTweenedIn = () =>
            {
                StartBoostersTutorialUI.StartBoostersTutorialUI.TryShow(this.GameSession, context);
            };
            
           LevelsViewData viewData = new LevelsViewData()
           {
               Current = current,
               From = from,
               Models = models
           };

           // The shared Initialize deselects all booster slots, so the preselection has to come
           // after it or it would be cleared.
           var window = Initialize(viewData);
           
           if(boosterToSelect != StartBoosterType.None)
                startBoostersSlots.FirstOrDefault(a => a.type == boosterToSelect).TrySelect();
            
            return window;
        }
        
        /// <summary>
        /// Shared setup for both modes. It depends on _context and showChestReward having already
        /// been set by the caller.
        /// </summary>
        private WindowUIBase Initialize(LevelsViewData levelsViewData)
        {
            base.Initialize();
            if (!showChestReward)
            {
                SetLevelGoals(levelsViewData.Models);
            }
            
            SetLevels(levelsViewData.From);
            SetHeader(levelsViewData.Current + 1);

            // target counts the buttons from `from` up to the current level. With from 10 and
            // current 12 it is 3, which covers the buttons labelled 10, 11 and 12.
            if (_context.AnimateLevelsInSelectLevelUI)
            {
                var target = levelsViewData.Current - levelsViewData.From + 1;
                _animationHandeler = MEC.Timing.RunCoroutine(AnimateCoroutine(target, levelsViewData.Current));
            }


            // Built here, run by OnClickPlay and cleared in OnDisable. It gathers the selected
            // slots, each marked with whether it has a free use, and CheckFast chooses between
            // starting the level and opening the lives window.
            _onClickAction = () =>
            {
                StartBoostersInfo startBoosters = new StartBoostersInfo();
                foreach (var b in this.startBoostersSlots)
                {
                    if(b.IsSelected)
                        startBoosters.selectedBoosters.Add(new StartBooster(b.type, b.HasFree()));
                }

                var startMatch3 = new StartMatch3Command(this.GameSession, startBoosters.selectedBoosters, _context);
                if (startMatch3.CheckFast(this.GameSession.GameData, this.GameSession.PlayerProgress))
                {
                    // Must be set before Close, because OnClosed reads it to avoid exiting match-3
                    // while the level loads.
                    match3SceneLoadingAtClose = true;
                    
                    Close(() =>
                    {
                        // For the air balloon level this sends one analytics event per selected
                        // booster plus one click event, then saves the played flag before match-3
                        // is entered.
                        if (_context.Type == Match3ContextType.AirBalloon)
                        {
                            if (startBoosters.selectedBoosters != null && startBoosters.selectedBoosters.Count > 0)
                            {
                                if (startBoosters.selectedBoosters.Any(a => !a.Equals(StartBoosterType.None)))
                                {
                                    foreach (StartBooster b in startBoosters.selectedBoosters)
                                    {
                                        this.GameSession.PlayerProgress.AirBalloonState.SendAnalyticsEvent("RUBY_SPENT", b.Type.ToString());
                                    }
                                }
                            }
                            this.GameSession.PlayerProgress.AirBalloonState.SendAnalyticsEvent("BUTTON_CLICK");
                            this.GameSession.PlayerProgress.AirBalloonState.BonusLevelEverPlayed = true;
                            this.GameSession.PlayerProgress.SavePlayerProgress();
                        }
                        
                        // Each active loadable content model is told the level is starting before
                        // EnterMatch3 runs.
                        _context.GetActiveContentModels<LoadableContent.Core.LCModel>().Do_iter(model =>
                        {
                            model.OnLevelStart(_context);
                        });
                        
                        _context.EnterMatch3(startBoosters);
                    });
                }
                else
                {
                    UiManager.GetOrCreateUi<GetLivesUI>(this.GameSession)
                        .Initialize(_context.GetLivesState().LivesState)
                        .ShowWindow();
                }
            };
            // Slots are initialized with the context and then deselected. After that the mode's
            // objects and tint are applied and the chest tooltip is filled.
            InitializeBoosters();
            ResetBoosters();
            InitChestReward();
            InitChestTooltip();
            return this;
        }

        private void InitChestTooltip()
        {
            // The tooltip shows the house reward for the current world and the building index of
            // the current level.
            List<Reward> rewards = this.GameSession.GameData.GetRewardForHouse(
                WorldsMapping.I.GetWorld(this.GameSession.PlayerProgress.Match3ProgressState).Index, 
                WorldsMapping.I.GetBuildingIndex(this.GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex));
            
            chestTooltip.Initialize(this.GameSession, rewards);
        }

        private void InitChestReward()
        {
            InitObjectsByState();
            
            chestRewardTint.UpdateRenderers();
            
            // Chest mode locks both buttons and dims the content with a 0.8 grey tint. Otherwise
            // both buttons are enabled and the tint is white.
            if (showChestReward)
            {
                btnCloseProxy.SetInteractable(false);
                PlayButton.SetInteractable(false);
                
                HeaderLocalizer.UpdateKey("popup.brief.congratulations.header");
                chestRewardTint.SetColor(new Color(0.8f, 0.8f, 0.8f, 0.8f));
            }
            else
            {
                btnCloseProxy.SetInteractable(true);
                PlayButton.SetInteractable(true);
                
                chestRewardTint.SetColor(Color.white);
            }
            chestRewardTint.UpdateColor();
            
            // This header key overrides the level header set earlier by SetHeader, because the
            // shared Initialize calls SetHeader first.
            if (!showChestReward && _context.Type == Match3ContextType.AirBalloon)
            {
                HeaderLocalizer.UpdateKey("popup.brief.airballoon.header");
            }
            
            // If Play has a delay component, its re-enable callback applies the mode's
            // interactable state again, so Play stays locked in chest mode.
            ButtonComponentDelay btnDelay = PlayButton.gameObject.GetComponent<ButtonComponentDelay>();
            if (btnDelay != null)
            {
                btnDelay.OnEnabled = OnPlayButtonEnabled;
            }
        }
        /// <summary>
        /// Shows one group per mode, with chest reward taking priority over the context type.
        /// Objects that belong to more than one group are dropped from the hide list, so they stay
        /// active.
        /// </summary>
        private void InitObjectsByState()
        {
            var activeObjects = new List<GameObject>();
            var nonActiveObjects = new List<GameObject>();

            if (showChestReward)
            {
                activeObjects.AddRange(gos_ChestReward);
                nonActiveObjects.AddRange(gos_Normal);
                nonActiveObjects.AddRange(gos_BonusLevel);
                nonActiveObjects.AddRange(gos_StoryLevel);
            }
            else if (_context.Type == Match3.Match3ContextType.AirBalloon)
            {
                activeObjects.AddRange(gos_BonusLevel);
                nonActiveObjects.AddRange(gos_Normal);
                nonActiveObjects.AddRange(gos_ChestReward);
                nonActiveObjects.AddRange(gos_StoryLevel);
            }
            else if (_context.Type == Match3.Match3ContextType.Story)
            {
                activeObjects.AddRange(gos_StoryLevel);
                nonActiveObjects.AddRange(gos_Normal);
                nonActiveObjects.AddRange(gos_ChestReward);
                nonActiveObjects.AddRange(gos_BonusLevel);
            }
            else
            {
                activeObjects.AddRange(gos_Normal);
                nonActiveObjects.AddRange(gos_ChestReward);
                nonActiveObjects.AddRange(gos_BonusLevel);
                nonActiveObjects.AddRange(gos_StoryLevel);
            }

            nonActiveObjects = nonActiveObjects.Where(a => !activeObjects.Contains(a)).ToList();
            nonActiveObjects.Do(a => {a.SetActive(false);});
            activeObjects.Do(a => {a.SetActive(true);});
        }

        private void OnPlayButtonEnabled()
        {
            if (showChestReward)
            {
                PlayButton.SetInteractable(false);
            }
            else
            {
                PlayButton.SetInteractable(true);
            }
            chestRewardTint.UpdateRenderers();
            chestRewardTint.UpdateColor();
        }
        private void InitializeBoosters()
        {
            startBoostersSlots.Do(a => a.Init(this.GameSession, this._context));
        }

        private void ResetBoosters()
        {
            startBoostersSlots.Do(a => a.SetSelected(false));
        }

        /// <summary>
        /// Stopping the coroutine and dropping the play action keeps a disabled window from going
        /// on with the animation or starting a level.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            MEC.Timing.KillCoroutines(_animationHandeler);
            _onClickAction = null;
        }

        public void SetHeader(int level)
        {
            HeaderLocalizer.UpdateKey("popup.brief.level", level.ToString());
        }

        public void SetLevelGoals(List<LevelGoalModel> models)
        {
            if (LevelGoals != null)
            {
                LevelGoals.Component.Initialize(models);
            }
        }

        /// <summary>
        /// Labels the buttons with consecutive numbers, so from 10 gives 10, 11, 12 and so on.
        /// </summary>
        public void SetLevels(int from)
        {
            for (var i = 0; i < LevelButtons.Count; i++)
            {
                LevelButtons[i].SetText((from + i).ToString());
            }
        }

        public void ResetLevels()
        {
            for (int i = 0; i < LevelButtons.Count; i++)
            {
                LevelButtons[i].Component.SetState(LevelButtonState.Unavailable);
            }
        }

        /// <summary>
        /// In chest mode this raises the input blocker count, which is lowered only when the reward
        /// window is shown. The waits between steps apply only when no match-3 core instance
        /// exists.
        /// </summary>
        public IEnumerator<float> AnimateCoroutine(int target, int currentLevel)
        {
            if (showChestReward)
                EventSystemController.IncreaseBlockerCount();
            
            ResetLevels();
            
            bool useDelays = !M3Core.HaveInstance;

            foreach (var progress in ProgressImages)
            {
                progress.gameObject.SetActive(false);
            }

            chestAnim.Stop();

            var count = LevelButtons.Count;
            
            // The first pass has no animation. With target 3, buttons 0 and 1 get their state and
            // passive animation, and segments 0 and 1 are shown.
            for (int i = 0; i < target; i++)
            {
                var levelButton = LevelButtons[i];

                if (i < target - 1)
                {
                    var state = levelButton.IndexToState(target, i);
                    levelButton.Component.SetState(state);
                    levelButton.Component.SetAnimationPassive();
                }

                if (i > 0)
                {
                    ProgressImages[i - 1].gameObject.SetActive(true);
                }
            }

            yield return MEC.Timing.WaitForOneFrame;

            var animatorPlay = PlayButton.Component.GetButton().animator;
            animatorPlay.Play("Rise");
            
            if (useDelays)
                yield return MEC.Timing.WaitForSeconds(0.2f);

            // The second pass starts at button target-1. The button whose state is Active starts
            // breathing 2 seconds later, together with the Play button.
            for (var i = 0; i < count; i++)
            {
                if (i < target - 1) continue;

                var levelButton = LevelButtons[i];
                var state = levelButton.IndexToState(target, i);
                levelButton.Component.SetState(state);
                levelButton.Component.SetAnimationAppear(state);

                var animatorLevel = levelButton.Component._animator;
                animatorLevel.enabled = true;
                
                if (state == LevelButtonState.Active)
                {
                    animatorPlay.SetBool("Breathing", false);
                    
                    float delay = 2f;
                    StartCoroutine(UiBase.Timeout(delay, () =>
                    {
                        animatorLevel.Play("Breathing");
                        animatorPlay.SetBool("Breathing", true);
                        animatorPlay.Play("Breathing");
                    }));
                }
                
                if (i > 0)
                {
                    ProgressImages[i - 1].gameObject.SetActive(true);
                }

                // The loop ends at the button just past the target and plays the chest animation
                // there. With target 3, buttons 2 and 3 animate and the loop breaks at 3.
                if (target == i)
                {
                    chestAnim.Play();
                    break;
                }
                
                if (useDelays)
                    yield return MEC.Timing.WaitForSeconds(0.1f);

                // When target equals the number of buttons, i never reaches target, so the
                // trailing segment is shown here instead.
                if (target == count)
                {
                    if (ProgressImages.Count > count)
                    {
                        ProgressImages[count].gameObject.SetActive(true);
                    }
                }
            }

            // After the chest sound and a 0.6 s wait, the reward world is the previous world if
            // the current level is the first of its world, and the current world otherwise. The
            // building index comes from currentLevel - 1.
            if (showChestReward)
            {
                ProgressImages.Last().gameObject.SetActive(true);

                chestAnim.Play();
                
                this.GameSession.SoundController.PlaySound(AudioClipName.select_level_chest, 1f, 1f);
                
                yield return MEC.Timing.WaitForSeconds(0.6f);

                WorldsMapping.World lastWorld;
                int currentLvlIndex = this.GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;

                if (currentLvlIndex == WorldsMapping.I.GetFirstLevelIndexOfCurrentWorld(currentLvlIndex))
                {
                    lastWorld = WorldsMapping.I.GetPreviousWorld(this.GameSession.PlayerProgress.Match3ProgressState);
                }
                else
                {
                    lastWorld = WorldsMapping.I.GetWorld(this.GameSession.PlayerProgress.Match3ProgressState);
                }
                
                List<Reward> rewards = this.GameSession.GameData.GetRewardForHouse(lastWorld.Index, WorldsMapping.I.GetBuildingIndex(currentLevel - 1));
                
                // The callback is taken out before Close so that OnClosed cannot run it. It runs
                // after the reward window finishes, followed by resuming the event chain.
                Events.UIEvents.UIEventsContainer callback = this.closeCallback;
                this.closeCallback = null;

                Close();

                UiManager.GetUI<TownMainUI>(false).BlockHudActivity = true;

                var ui = UiManager.GetOrCreateUi<RewardUI>(this.GameSession);
                ui.DarkInstantHide();

                ui.PrewarmCamera(() =>
                {
                    ui.Initialize(new ChestRewardInjection(ChestType.Initial), rewards, () =>
                    {
                        callback?.Execute();
                        this.GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
                    });
                    ui.ShowWindow();
                    EventSystemController.DecreaseBlockerCount();
                });
            }

            yield break;
        }

        [UIAction]
        public void OnClickPlay()
        {

            // The first-session funnel event is logged only for the level with id 0.
            if (this.GameSession.firstSession == true && _context.LevelStructure.Id == 0)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.FirstLevelPlayClicked));
            }

            this.GameSession.FSM.State.PlayButtonSound();

            Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.SelectLevelPlayButtonClicked());
            _onClickAction.InvokeSafe();
        }

        /// <summary>
        /// Item count changes are passed on to every booster slot.
        /// </summary>
        protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
        {
            base.OnUiEvent(e);

            if (e is Events.UIEvents.ItemCountChangedEvent)
            {
                startBoostersSlots.Do_iter(a => {a.OnItemCountChanged(e as Events.UIEvents.ItemCountChangedEvent);});
            }
        }

        /// <summary>
        /// Boosters are deselected on every close. Inside match-3, a close that did not start a
        /// level exits match-3. Outside it, a pending close callback runs once and is then cleared.
        /// </summary>
        protected override void OnClosed()
        {
            base.OnClosed();
            
            ResetBoosters();

            if(M3Core.HaveInstance)
            {
                if (!match3SceneLoadingAtClose)
                {
                    this.GameSession.Match3ContextKeeper.Current.ExitMatch3();
                }
            }
            else if(this.closeCallback != null)
            {
                this.closeCallback.Execute();
                this.closeCallback = null;
            }
        }

        /// <summary>
        /// In chest mode a click on the veil does nothing. Otherwise it goes to the base handler
        /// and, outside match-3, clears the current context.
        /// </summary>
        public override void OnDarkVeilClicked()
        {
            if (!showChestReward)
            {
                base.OnDarkVeilClicked();
                if (!M3Core.HaveInstance)
                {
                    this.GameSession.Match3ContextKeeper.ClearContext();
                }
            }
        }

        /// <summary>
        /// Unlike the veil click, this is not gated on chest mode. Outside match-3 it clears the
        /// current context.
        /// </summary>
        public override void OnCancelClick()
        {
            base.OnCancelClick();
            if (!M3Core.HaveInstance)
            {
                this.GameSession.Match3ContextKeeper.ClearContext();
            }
        }

        [UICallback]
        public void OnChestClicked()
        {
            chestTooltip.Show();
        }
    }
}
