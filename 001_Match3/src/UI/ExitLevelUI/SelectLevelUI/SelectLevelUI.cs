/*
 * Pre-level briefing window for a match-3 level. Initialize fills the goal list, labels the row of
 * level buttons and sets the header, and may start a coroutine that reveals the buttons and
 * progress segments in sequence. Pressing play collects the selected start boosters; if the start
 * command's CheckFast passes, the window closes and enters match-3 from the close callback,
 * otherwise the get-lives window opens. In chest-reward mode the window only plays the progress
 * animation, then closes itself and opens the chest reward window. The fields
 * match3SceneLoadingAtClose and closeCallback decide what OnClosed does on the way out.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.Analytics;
using Welrafen.Analytics.PopUpEvents;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using DG.Tweening;
using Events;
using Events.UIEvents;
using LoadableContent.Core;
using LoadableContent.CryptexGD;
using LoadableContent.Essence;
using LoadableContent.StoriesGD;
using MEC;
using UI.Cryptex.Progress;
using UI.Common.Buttons.LevelButton;
using UI.FreeLivesUI;
using UI.GetLivesUI;
using UI.Match3HelpUI.MechanicsLibrary;
using UI.Modules.LevelGoals;
using UI.StartBoosterUI;
using UI.StartBoostersTutorialUI;
using UI.TownMainUI;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Event = Events.Event;
using Match3;
using Sirenix.OdinInspector;
using Town.Management;
using UI.Common.Module;
using UI.ExitLevelUI.SelectLevelUI;
using UI.SelectLevelBeat;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class SelectLevelUI : WindowUIBase
    {
        #region Inspector

        /// <summary>
        /// Segments between level buttons: segment i-1 is shown together with button i, and a
        /// segment at index LevelButtons.Count is used when the reveal reaches the end of the row.
        /// </summary>
        public List<Image> ProgressImages = new List<Image>();
        /// <summary>
        /// One button per level in the visible row; SetLevels labels button i with level number
        /// from+i.
        /// </summary>
        public List<LevelButtonComponentProxy> LevelButtons = new List<LevelButtonComponentProxy>();

        public LocalizedTextModule HeaderLocalizer;
        public LevelGoalsViewComponentProxy LevelGoals;
        public ButtonComponentProxy PlayButton;
        
        /// <summary>
        /// Play handler built in the private Initialize, invoked by OnClickPlay and dropped in
        /// OnDisable.
        /// </summary>
        private Action _onClickAction;
        /// <summary>
        /// Handle of the reveal coroutine, kept so OnDisable can stop it.
        /// </summary>
        private CoroutineHandle _animationHandeler;

        public List<StartBoosterSlotUI> startBoostersSlots;
        public Animation chestAnim;
        /// <summary>
        /// Run by OnClosed only when no match-3 core exists; in chest-reward mode it is passed to
        /// the chest reward window instead.
        /// </summary>
        public UIEventsContainer closeCallback;
        
        /// <summary>
        /// Chest-reward mode: the window shows the completed progress row with play and close
        /// disabled, then hands over to the chest reward window.
        /// </summary>
        private bool showChestReward = false;
        public List<GameObject> gos_Normal;
        public List<GameObject> gos_ChestReward;
        public List<GameObject> gos_BonusLevel;
        public List<GameObject> gos_StoryLevel;
        public CanvasRendererTint chestRewardTint;
        public ButtonComponentProxy btnCloseProxy;

        /// <summary>
        /// Set when play succeeds, so OnClosed does not call ExitMatch3 while the level is being
        /// entered.
        /// </summary>
        private bool match3SceneLoadingAtClose;

        [SerializeField] private SelectLevelUIChestTooltip chestTooltip;
        
        public CryptexBarModuleProxy CryptexBar;

        public UIModuleInjector ModuleInjector;

        private CryptexModel _cryptex;
        private Match3ContextBase _context;
        #endregion

        #region UIBase

        public override bool IsAlwaysVisible()
        {
            return !showChestReward;
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// current is the level index the header shows as current+1, and from is the level index on
        /// the first button; boosterToSelect preselects one start booster slot.
        /// </summary>
        public WindowUIBase Initialize(int current, int @from, Match3ContextBase context, StartBoosterType boosterToSelect = StartBoosterType.None, bool showChestReward = false)
        {
            match3SceneLoadingAtClose = false;

            if (GameSession.PlayerProgress.AirBalloonState.IsActive(true))
            {
                GameSession.PlayerProgress.AirBalloonState.TryInit();
            }

            _context = context;
            this.showChestReward = showChestReward;
            
            // Chest-reward mode skips the goal models, the tutorial hook and the booster
            // preselection.
            if (this.showChestReward)
            {
                return Initialize(new LevelsViewData()
                {
                    Current = current,
                    From = @from
                });
            }
                        
            var data = context.LevelStructure;
            
            // Goals follow GetSorted order. For three task types the shown amount comes from the
            // level structure, not from task.Amount; for example, a REMOVE_GOLDBAR goal shows the
            // undertile count.
            var models = data.GetLevelTasksData().GetSorted().Select((task, i) =>
            {
                var id = LevelTaskIconsMap.GetIconId(task.Type, task.BonusType, task.Color);
                string amount = task.Amount.ToString();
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
                var desc = LocaleManager.Instance.GetText("current.user.level.brifing.task.desc", amount);
                return new LevelGoalModel(id, desc);
            }).ToList();

            // This is an assignment, not an append, so it replaces any earlier tween-in handler.
            onTweenedIn = () =>
            {
                StartBoostersTutorialUI.StartBoostersTutorialUI.TryShow(GameSession, context);
            };

            var window = Initialize(new LevelsViewData()
            {
                Current = current,
                From = @from,
                Models = models
            });

            // Done after the private Initialize, because that calls ResetBoosters, which would
            // unselect this slot again.
            if(boosterToSelect != StartBoosterType.None)
            {
                StartBoosterSlotUI slotToSelect = startBoostersSlots.FirstOrDefault(a => a.type == boosterToSelect);
                slotToSelect.TrySelect(false);
            }

            return window;
        }

        private WindowUIBase Initialize(LevelsViewData levelsViewData)
        {
            // Base initialisation runs first, before any content is set.
            base.Initialize();
            if (!showChestReward) 
                SetLevelGoals(levelsViewData.Models);
            SetLevels(levelsViewData.From);
            // The header number is one-based: current 11 displays 12.
            SetHeader(levelsViewData.Current + 1);
            if (_context.AnimateLevelsInSelectLevelUI)
            {
                // target counts the buttons up to and including the current level: from 10 and
                // current 12 give 3, so button 2 is the current one.
                int target = levelsViewData.Current - levelsViewData.From + 1;
                _animationHandeler = Timing.RunCoroutine(AnimateCoroutine(target, levelsViewData.Current));
            }

            // May be null; it decides below whether the cryptex bar is initialised or destroyed.
            _cryptex = _context.GetActiveContentModel<CryptexModel>();
                        
            _onClickAction = () =>
            {
                var startBoosters = new StartBoostersInfo();
                foreach (StartBoosterSlotUI slot in startBoostersSlots)
                {
                    if(slot.IsSelected)
                    {
                        // Each selected slot records its type and whether a free booster is
                        // available for it.
                        startBoosters.selectedBoosters.Add(new SelectedStartBooster(slot.type, slot.HasFree()));
                    }
                }
                var command = new StartMatch3Command(startBoosters.selectedBoosters, _context);

                // On success the window closes first, and the level is entered from the close
                // callback; on failure the get-lives window opens instead.
                if (command.CheckFast(GameSession.GameData, GameSession.PlayerProgress))
                {
                    // Set before Close so that OnClosed sees it and skips ExitMatch3.
                    match3SceneLoadingAtClose = true;
                    Close(() =>
                    {
                        // Air balloon levels send one RUBY_SPENT event per selected booster, then
                        // BUTTON_CLICK, then mark the bonus level as played and save progress.
                        if (_context.Type == Match3ContextType.AirBalloon)
                        {
                            if (startBoosters.selectedBoosters != null && startBoosters.selectedBoosters.Count > 0)
                            {
                                if (startBoosters.selectedBoosters.Any(a => !a.Equals(StartBoosterType.None)))
                                {
                                    foreach (var booster in startBoosters.selectedBoosters)
                                    {
                                        GameSession.PlayerProgress.AirBalloonState.SendAnalyticsEvent(
                                            "RUBY_SPENT", booster.type.ToString());
                                    }
                                }
                            }

                            GameSession.PlayerProgress.AirBalloonState.SendAnalyticsEvent("BUTTON_CLICK",
                                "");
                            GameSession.PlayerProgress.AirBalloonState.BonusLevelEverPlayed = true;
                            GameSession.PlayerProgress.SavePlayerProgress();
                        }

                        // Every active content model is told that the level starts before match-3
                        // is entered.
                        _context.GetActiveContentModels<LCModel>().Do_iter(model => model.OnLevelStart(_context));
                        _context.EnterMatch3(startBoosters);
                    });
                }
                else
                {
                    UiManager.GetOrCreateUi<GetLivesUI.GetLivesUI>(GameSession).Initialize().ShowWindow();
                }
            };

            InitializeBoosters();
            // Clears any booster selection left over from an earlier opening of the window.
            ResetBoosters();
            // Runs after SetHeader, so its header keys override the level header in chest and air
            // balloon modes.
            InitChestReward();
            InitChestTooltip();
            
            // The bar is initialised only when a cryptex model is active; otherwise its object is
            // destroyed.
            if (_cryptex != null)
            {
                CryptexBar.Initialize(GameSession, _cryptex, this, false, false);
            }
            else
            {
                CryptexBar.Destroy();
            }
            

            return this;
        }

        private void InitChestTooltip()
        {
            // The reward uses the world from the current progress and the building index of the
            // current level.
            var rewards = GameSession.GameData.GetRewardForHouse(
                WorldsMapping.I.GetWorld(GameSession.PlayerProgress.Match3ProgressState).Index,
                WorldsMapping.I.GetBuildingIndex(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex));
            chestTooltip.Initialize(GameSession, rewards);
        }

        private void InitChestReward()
        {
            InitObjectsByState();
            
            chestRewardTint.UpdateRenderers();
            
            // Chest mode disables close and play, shows the congratulations header and applies a
            // translucent grey tint; normal mode re-enables both buttons with a white tint.
            if (showChestReward)
            {
                btnCloseProxy.SetInteractable(false);
                PlayButton.SetInteractable(false);

                HeaderLocalizer.UpdateKey("popup.brief.congratulations.header");
                
                chestRewardTint.SetColor(new Color(0.8f,0.8f,0.8f,0.8f));
            }
            else
            {
                btnCloseProxy.SetInteractable(true);
                PlayButton.SetInteractable(true);
                
                chestRewardTint.SetColor(Color.white);
            }
            
            chestRewardTint.UpdateColor();
            
            // The air balloon header replaces the level header; chest mode keeps its
            // congratulations header.
            if (!showChestReward && _context.Type == Match3ContextType.AirBalloon)
            {
                HeaderLocalizer.UpdateKey("popup.brief.airballoon.header");
            }
            
            ButtonComponentDelay playButtonAnimation =
                PlayButton.gameObject.GetComponent<ButtonComponentDelay>();

            if (playButtonAnimation != null)
            {
                // When the delay component reports the play button enabled, OnPlayButtonEnabled
                // applies again the interactable state and tint chosen here.
                playButtonAnimation.OnEnabled = () => OnPlayButtonEnabled();
            }
        }

        /// <summary>
        /// Priority is chest reward, then air balloon, then story, then normal; one group is
        /// activated and the other three are deactivated.
        /// </summary>
        private void InitObjectsByState()
        {
            var goListToSetActive = new List<GameObject>();
            var goListNotActive = new List<GameObject>();

            if (showChestReward)
            {
                goListToSetActive.AddRange(gos_ChestReward);
                
                goListNotActive.AddRange(gos_Normal);
                goListNotActive.AddRange(gos_BonusLevel);
                goListNotActive.AddRange(gos_StoryLevel);
            }
            else if (_context.Type == Match3ContextType.AirBalloon)
            {
                goListToSetActive.AddRange(gos_BonusLevel);

                goListNotActive.AddRange(gos_Normal);
                goListNotActive.AddRange(gos_ChestReward);
                goListNotActive.AddRange(gos_StoryLevel);
            }
            else if (_context.Type == Match3ContextType.Story)
            {
                goListToSetActive.AddRange(gos_StoryLevel);

                goListNotActive.AddRange(gos_Normal);
                goListNotActive.AddRange(gos_ChestReward);
                goListNotActive.AddRange(gos_BonusLevel);
            }
            else
            {
                goListToSetActive.AddRange(gos_Normal);
                
                goListNotActive.AddRange(gos_ChestReward);
                goListNotActive.AddRange(gos_BonusLevel);
                goListNotActive.AddRange(gos_StoryLevel);
            }
            
            // Удалить общие для активных объектов элементы на случай разметки на сцене
            goListNotActive = goListNotActive.Where(a => !goListToSetActive.Contains(a)).ToList();
            
            goListNotActive.Do((a)=>a.SetActive(false));
            goListToSetActive.Do((a)=>a.SetActive(true));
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
            startBoostersSlots.Do((a) => a.Init(GameSession, _context));            
        }

        private void ResetBoosters()
        {
            startBoostersSlots.Do((a) => a.SetSelected(false));
        }

        /// <summary>
        /// Stops the reveal coroutine and drops the play handler, which the next Initialize
        /// rebuilds.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Timing.KillCoroutines(_animationHandeler);
            _onClickAction = null;
        }

        public void SetHeader(int level)
        {
            HeaderLocalizer.UpdateKey($"popup.brief.level", level.ToString());
        }

        public void SetLevelGoals(List<LevelGoalModel> models)
        {
            if (LevelGoals != null)
            {
                LevelGoals.Component.Set(models);
            }
        }

        /// <summary>
        /// Labels buttons from from upward: from 10 gives 10, 11, 12 and so on.
        /// </summary>
        public void SetLevels(int from)
        {
            for (int i = 0; i < LevelButtons.Count; i++)
            {
                LevelButtons[i].SetText((from + i).ToString());
            }
        }

        public void ResetLevels()
        {
            for (int i = 0; i < LevelButtons.Count; i++)
            {
                // Every button starts as unavailable, so the reveal can then assign the final
                // states.
                LevelButtons[i].Component.SetState(LevelButtonState.Unavailable);
            }
        }
        
        /// <summary>
        /// Reveal coroutine run by MEC. The first pass sets the buttons before the current one to
        /// their final state at once, with passive animation, and shows their segments. After one
        /// frame the play button rises, and the second pass animates the buttons from the current
        /// one onward. Waits are used only when no match-3 core instance exists.
        /// </summary>
        public IEnumerator<float> AnimateCoroutine(int target, int currentLevel)
        {
            if (showChestReward)
            {
                // Blocks input until the chest reward window is shown; the count is decreased in
                // the next-frame subscription below.
                EventSystemController.IncreaseBlockerCount();
            }
            
            ResetLevels();
            
            var useDelays = !Match3.Core.HaveInstance;
            foreach (var imageProgress in ProgressImages)
            {
                imageProgress.gameObject.SetActive(false);
            }
            chestAnim.Stop();
            int progressCount = LevelButtons.Count;

            // With target 3, buttons 0 and 1 get their states and segments 0 and 1 are shown.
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
                    ProgressImages[i - 1].gameObject.SetActive(true);
            }

            yield return Timing.WaitForOneFrame;

            
            Animator animatorPlay = PlayButton.Component.GetButton().animator;
            animatorPlay.Play("Rise");
            if (useDelays)
            {
                yield return Timing.WaitForSeconds(0.2f);
            }

            for (int i = 0; i < progressCount; i++)
            {
                // The second pass starts at index target-1, the current level's button.
                if (i < target - 1)
                {
                    continue;
                }

                var levelButton = LevelButtons[i];
                var state = levelButton.IndexToState(target, i);

                levelButton.Component.SetState(state);
                levelButton.Component.SetAnimationAppear(state);

                var animatorLevel = levelButton.Component._animator;
                animatorLevel.enabled = true;

                // For the active button the play button's breathing stops now, and both the button
                // and the play button start breathing after 2 seconds.
                if (state == LevelButtonState.Active)
                {
                    animatorPlay.SetBool("Breathing", false);
                    var delay = 2f;
                    StartCoroutine(Timeout(delay, () =>
                    {
                        animatorLevel.Play("Breathing");
                        animatorPlay.SetBool("Breathing", true);
                        animatorPlay.Play("Breathing");
                    }));
                }

                if (i > 0)
                    ProgressImages[i - 1].gameObject.SetActive(true);
                // The button after the current one is also revealed, then the chest plays and the
                // loop ends: target 3 reveals buttons 2 and 3, then breaks.
                if (target == i)
                {
                    chestAnim.Play();
                    break;
                }

                if (useDelays)
                {
                    yield return Timing.WaitForSeconds(0.1f);
                }

                // When target equals the button count, the loop never reaches i == target, so the
                // segment past the last button is shown here instead.
                if (target == progressCount && ProgressImages.Count > progressCount)
                    ProgressImages[progressCount].gameObject.SetActive(true);
            }
            
            if (showChestReward)
            {
                ProgressImages.Last().gameObject.SetActive(true);
                chestAnim.Play();
                
                GameSession.SoundController.PlaySound(AudioClipName.select_level_chest);

                yield return Timing.WaitForSeconds(0.6f);
                
                int levelIndex = GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;

                WorldsMapping.World world;

                // When the current level is the first of its world, the previous world supplies
                // the reward; otherwise the current world does.
                if (levelIndex == WorldsMapping.I.GetFirstLevelIndexOfCurrentWorld(levelIndex))
                {
                    world = WorldsMapping.I.GetPreviousWorld(GameSession.PlayerProgress.Match3ProgressState);
                }
                else
                {
                    world = WorldsMapping.I.GetWorld(GameSession.PlayerProgress.Match3ProgressState);
                }

                List<Reward> rewards = GameSession.GameData.GetRewardForHouse(world.Index, WorldsMapping.I.GetBuildingIndex(currentLevel - 1));

                // closeCallback is moved into the reward window's callback and nulled before
                // Close, so OnClosed does not run it a second time.
                UIEventsContainer tempCloseCallback = closeCallback;
                Action callback = () =>
                {
                    tempCloseCallback?.Execute();
                };
                
                closeCallback = null;
                
                Close();

                UiManager.GetUI<TownMainUI.TownMainUI>().BlockHudActivity = true;
                
                SelectLevelChestRewardUI ui = UiManager.GetOrCreateUi<SelectLevelChestRewardUI>(GameSession);
                ui.DarkInstantHide();
                ui.UpdateCamera();

                // The reward window is initialised and shown on the next frame, which also
                // releases the input blocker taken at the start.
                Observable.NextFrame().Subscribe(_ =>
                {
                    ui.Initialize(rewards, callback);
                    ui.ShowWindow();
                    EventSystemController.DecreaseBlockerCount();
                });
            }
        }

        #endregion
        
        #region UiCallback
        
        [UIAction]
        public void OnClickPlay()
        {
            // The funnel event is logged only in the first session for the level with Id 0.
            if (GameSession.firstSession && _context.LevelStructure.Id == 0)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(
                    FirstSessionFunnelEvent.FirstSessionStep.FirstLevelPlayClicked, null));
            }
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));
            UIEventManager.OnEvent(new SelectLevelPlayButtonClicked());
            _onClickAction.InvokeSafe();
        }
        
        #endregion

        #region Events
        
        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            
            // Item count changes are forwarded so each booster slot can update.
            if(e is ItemCountChangedEvent)
            {
                startBoostersSlots.Do((a) => a.OnItemCountChanged(e as ItemCountChangedEvent));
            }
        }
        
        #endregion
        
        #region Close

        protected override void OnClosed()
        {
            base.OnClosed();
            ResetBoosters();
            // With a match-3 core present, closing without play exits match-3; without one,
            // closeCallback runs once and is cleared.
            if (Match3.Core.HaveInstance)
            {
                if (!match3SceneLoadingAtClose)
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

            _cryptex = null;
        }

        public override void OnDarkVeilClicked()
        {
            // Clicks on the dark veil are ignored in chest-reward mode.
            if (showChestReward)
                return;

            base.OnDarkVeilClicked();
            if (!Match3.Core.HaveInstance)
            {
                // Outside match-3 the kept context is cleared when the window is dismissed.
                GameSession.Match3ContextKeeper.ClearContext();
            }
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            if (!Match3.Core.HaveInstance)
            {
                GameSession.Match3ContextKeeper.ClearContext();
            }
        }
        
        #endregion
        
        #region ChestReward
        
        [UICallback]
        public void OnChestClicked()
        {
            chestTooltip.Show();
        }
        
        #endregion
    }
}
