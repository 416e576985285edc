/*
 * Runs level tutorials on the match-3 board. A list of scenarios is built in code. The one whose
 * level index matches the loaded level becomes current, and a step cursor walks its steps. Game
 * events reach the public On and Check methods: the board settling, moves, UI clicks, trick
 * selection and use, bonus destruction, timers and accumulated-bomb spawning. Each checks whether
 * the current step's condition is met and then calls the one private advance routine. That routine
 * shows text and highlights, switches board input through logic processes and restores hints,
 * while the lock and block properties let other systems restrict boosters, hints and moves.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using DG.Tweening;
using LoadableContent.Expeditions;
using UI;
using UI.BoostersUI;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Match3
{
    public class TutorialManager
    {
        public TutorialScenario CurScenario { get; }
        public bool IsTutorialActive { get; private set; }
        /// <summary>
        /// Null when the tutorial is inactive, before the first advance (cursor -1), or once the
        /// cursor has passed the last step, and every caller treats null as meaning there is no
        /// step to honour.
        /// </summary>
        public TutorialStep CurStep =>
            !IsTutorialActive ||
            CurScenario.steps.Count <= curStepNum ||
            curStepNum < 0
            ? null : CurScenario.steps[curStepNum];
        public Move CurMove => CurStep?.move;

        /// <summary>
        /// Reads the loaded level's scenario even after the tutorial has finished, whereas
        /// IsAccumulatedBombLocked looks the scenario up by the level index from progress.
        /// </summary>
        public bool IsAccumulatedBombBlocked =>
        CurScenario != null && CurScenario.accumulatedBombLocked;
        public bool IsHintsBlocked => CurStep is { isNormalHintsBlocked: true };
        public bool IsAsyncMoveBlocked
        {
            get
            {
                // Looks one step past the cursor, without checking IsTutorialActive: for example
                // at cursor -1 on level 1, step 0 prescribes a move, so this is true before any
                // step has been shown.
                TutorialStep nextStep = null;
                if (CurScenario != null)
                {
                    int nextIdx = curStepNum + 1;
                    if (nextIdx < CurScenario.steps.Count)
                    {
                        nextStep = CurScenario.steps[nextIdx];
                    }
                }
                
                return nextStep != null && nextStep.move != null;
            }
        }

        public bool IsTrickUsageBehaviourOverrided => CurStep is { isTrickUsageOverrided: true };
        /// <summary>
        /// Free usage is exactly the same condition as the override flag.
        /// </summary>
        public bool IsTrickUsageFree => IsTrickUsageBehaviourOverrided;
        /// <summary>
        /// TutorialUI can still be null after construction when it is delivered later through the
        /// expedition callback.
        /// </summary>
        public bool IsUIShowing => TutorialUI != null && TutorialUI.IsVisible();

        TutorialUI TutorialUI;
        GameSession _gameSession;

        public TutorialManager(ILevelStructure levelStructure, GameSession gameSession)
        {
            _gameSession = gameSession;
            // Scenarios must exist before the lookup below, and the list stays empty when the
            // context forbids tutorials or in the level editor, which leaves the tutorial
            // inactive.
            InitScenarios();
            CurScenario = allScenarios.FirstOrDefault(a => a.levelIndex == levelStructure.GetLevelInd());
            IsTutorialActive = CurScenario != null;
            // The cursor starts before the first step, so the first NextStep moves it to 0 and
            // shows that step.
            curStepNum = -1;
            if (IsTutorialActive)
            {
                // With an active expedition model the UI comes from its helper through a callback,
                // so TutorialUI is assigned only when that runs, and the return skips creating the
                // default UI.
                var activeEvent = M3Core.Instance.Match3Context.GetActiveContentModel<ExpeditionModel>();
                if (activeEvent != null)
                {
                    activeEvent.UIHelper.GetTutorialUI( ui =>
                    {
                        TutorialUI = ui;
                        ui.Init();
                        ui.Show();
                    });
                    return;
                }
                TutorialUI = UiManager.GetOrCreateUi<TutorialUI>(gameSession);
                TutorialUI.Init();
                TutorialUI.Show();
            }
        }

        private int GetLevelIndex()
        {
            // In the level editor the edited level's index is used; otherwise the current level
            // index from player progress.
            if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            {
                return M3Core.Instance.LevelStructure.GetLevelInd();
            }
            return _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
        }

        public bool IsSpoonLocked()
        {
            // InitScenarios leaves the list empty in the level editor or when the context forbids
            // tutorials, so both lock checks then return false.
            var scenario = GetScenarioForLevel(GetLevelIndex());
            return scenario != null && scenario.spoonLocked;
        }

        public bool IsAccumulatedBombLocked()
        {
            var scenario = GetScenarioForLevel(GetLevelIndex());
            return scenario != null && scenario.accumulatedBombLocked;
        }

        private TutorialScenario GetScenarioForLevel(int levelIndex)
        {
            return allScenarios.FirstOrDefault(a => a.levelIndex == levelIndex);
        }

        /// <summary>
        /// Positions follow insertion order, and the level 4 callback relies on this by indexing
        /// entry 4 directly.
        /// </summary>
        List<TutorialScenario> allScenarios;
        private void InitScenarios()
        {
            allScenarios = new List<TutorialScenario>();

            var context = _gameSession.Match3ContextKeeper.Current;
            if (!context.CanShowTutorialOnLevel || Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
                return;

            TutorialScenario scenario;
            TutorialStep step;

            // Each block builds one scenario: a step with a move prescribes a swap between two
            // cells, highlights extra cells, and shows its text anchored in the given direction.
            scenario = new TutorialScenario();
            scenario.levelIndex = 0;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            scenario.accumulatedBombLocked = true;
            step = new TutorialStep();
            step.move = new Move(new IPoint(6, 2), new IPoint(6, 3));
            step.additionalPosesToHighlight = new List<IPoint> {new IPoint(5,3), new IPoint(7,3)};
            step.text = "tutorial.1.1.1.1.1";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            // Has no move, so it is passed by a UI click or the next stable board, and it
            // highlights the task panel instead of cells.
            step.highlightTask = true;
            step.text = "tutorial.1.1.1.1.2";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            allScenarios.Add(scenario);

            scenario = new TutorialScenario();
            scenario.levelIndex = 1;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            scenario.accumulatedBombLocked = true;
            step = new TutorialStep();
            step.move = new Move(new IPoint(7, 3), new IPoint(6, 3));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(6, 2), new IPoint(6, 4), new IPoint(6, 5) };
            step.text = "tutorial.1.1.2.1.1";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.move = new Move(new IPoint(6, 5), new IPoint(6, 6));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(5, 6), new IPoint(7, 6) };
            step.text = "tutorial.1.1.2.1.2";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            allScenarios.Add(scenario);

            scenario = new TutorialScenario();
            scenario.levelIndex = 2;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            scenario.accumulatedBombLocked = true;
            step = new TutorialStep();
            step.move = new Move(new IPoint(3, 1), new IPoint(3, 2));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(3, 3), new IPoint(3, 4), new IPoint(4, 2), new IPoint(5, 2) };
            step.text = "tutorial.1.1.3.1.1";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.move = new Move(new IPoint(3, 4), new IPoint(4, 4));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(4, 5), new IPoint(4, 6) };
            step.text = "tutorial.1.1.3.1.2";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.move = new Move(new IPoint(8, 7), new IPoint(8, 6));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(7, 6), new IPoint(9, 6), new IPoint(8, 5), new IPoint(8, 4)};
            step.text = "tutorial.1.1.3.1.3";
            step.textPos = Direction.DOWNLEFT;
            scenario.steps.Add(step);
            allScenarios.Add(scenario);

            scenario = new TutorialScenario();
            scenario.levelIndex = 3;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            scenario.accumulatedBombLocked = true;
            step = new TutorialStep();
            step.move = new Move(new IPoint(5, 2), new IPoint(5, 3));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(4, 3), new IPoint(3, 3), new IPoint(6, 3), new IPoint(7, 3) };
            step.text = "tutorial.1.1.4.1.1";
            step.textPos = Direction.DOWNLEFT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.move = new Move(new IPoint(5, 3), new IPoint(5, 4));
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(5, 5), new IPoint(5, 6) };
            step.text = "tutorial.1.1.4.1.2";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            allScenarios.Add(scenario);

            // Level 4 is a chain: wait for a bonus chip to be destroyed, highlight the accumulated
            // bomb with hints blocked, filter bomb targets, then block input until the bomb
            // spawns, whose callback appends the final move step; accumulated bombs are left
            // unlocked here.
            scenario = new TutorialScenario();
            scenario.levelIndex = 4;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            step = new TutorialStep();
            step.isWaitingForBonusDestroy = true;
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.highlightAccumulatedBomb = true;
            step.isNormalHintsBlocked = true;
            step.text = "tutorial.1.1.5.1.1";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);
            step = new TutorialStep();
            // Keeps only candidate chips that have at least one available neighbour whose top
            // model colour matches some colour-removal task.
            step.accumulatedBombTargetSelector = chips =>
                chips.Where(a => M3Core.Instance.Grid.GetAvailableNeigboursWithChip(a.Pos)
                    .Any(n =>
                        {
                            var color = ((ChipModelColor)n.TopModel).Color;
                            return M3Core.Instance.LevelTasksProgress.GetTasks().Any(task =>
                                task is LevelTaskProgress_RemoveColorPiece rcp && rcp.Color == color);
                        }
                    )).ToList();
            scenario.steps.Add(step);
            step = new TutorialStep();
            step.blockInput = true;
            step.onAccumulatedBombSpawned = pos =>
            {
                // Uses the same colour rule as the selector above to choose the first matching
                // neighbour of the spawned bomb, and the new step's move swaps the bomb with that
                // chip.
                var targetChip = M3Core.Instance.Grid.GetAvailableNeigboursWithChip(pos)
                    .FirstOrDefault(n => M3Core.Instance.LevelTasksProgress.GetTasks().Any(task =>
                        {
                            if (task is not LevelTaskProgress_RemoveColorPiece rcp)
                                return false;
                            var color = ((ChipModelColor)n.TopModel).Color;
                            return rcp.Color == color;
                        })
                    );
                var newStep = new TutorialStep();
                newStep.move = new Move(pos, targetChip.Pos);
                newStep.text = "tutorial.1.1.5.1.2";
                Direction textPos;
                // Text goes to the half opposite the target: on a 9 by 9 grid a chip at (2,3) has
                // 3 < 4 and 2 < 4, giving DOWNRIGHT, while (6,7) gives TOPLEFT.
                var posBelow = targetChip.Pos.Y < M3Core.Instance.Grid.Height / 2;
                var posRight = targetChip.Pos.X < M3Core.Instance.Grid.Width / 2;
                if (posBelow)
                {
                    textPos = posRight ? Direction.DOWNRIGHT : Direction.DOWNLEFT;
                }
                else
                {
                    textPos = posRight ? Direction.TOPRIGHT : Direction.TOPLEFT;
                }
                newStep.textPos = textPos;
                newStep.isWaitingForBonusDestroy = true;
                // Appends to the level 4 scenario and advances, so the cursor lands on this new
                // step, which completes when a bonus chip is destroyed.
                allScenarios[4].steps.Add(newStep);
                NextStep();
            };
            scenario.steps.Add(step);
            allScenarios.Add(scenario);

            // Levels 5 and 6 have no steps and exist only to lock the spoon: the tutorial starts
            // active, and the first NextStep finds no step and deactivates it.
            scenario = new TutorialScenario();
            scenario.levelIndex = 5;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            allScenarios.Add(scenario);

            scenario = new TutorialScenario();
            scenario.levelIndex = 6;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = true;
            allScenarios.Add(scenario);

            // Level 7 steps advance by specific events: the first when the free spoons window
            // closes, the second when "trickHummer" is selected, the third when it is used; all
            // override trick usage and block normal hints.
            scenario = new TutorialScenario();
            scenario.levelIndex = 7;
            scenario.steps = new List<TutorialStep>();
            scenario.spoonLocked = false;

            step = new TutorialStep();
            step.openFreeSpoonsWindow = true;
            step.isNormalHintsBlocked = true;
            step.isTrickUsageOverrided = true;
            scenario.steps.Add(step);

            step = new TutorialStep();
            step.highlightSpoon = true;
            step.isNormalHintsBlocked = true;
            step.isTrickUsageOverrided = true;
            step.text = "tutorial.free_tricks.spoon.2";
            step.textPos = Direction.DOWNRIGHT;
            scenario.steps.Add(step);

            step = new TutorialStep();
            step.isNormalHintsBlocked = true;
            step.additionalPosesToHighlight = new List<IPoint> { new IPoint(5,5) };
            step.text = "tutorial.free_tricks.spoon.3";
            step.textPos = Direction.DOWNRIGHT;
            step.isTrickUsageOverrided = true;
            scenario.steps.Add(step);

            allScenarios.Add(scenario);
        }

        /// <summary>
        /// Ranges from -1 before the start to at least the step count after the end, and CurStep
        /// guards both ends.
        /// </summary>
        int curStepNum;

        private void NextStep()
        {
            TutorialUI.Hide();
            // When the level is about to be won or no turns remain, the UI is only hidden and the
            // cursor stays put.
            if (M3Core.Instance.LevelTasksProgress.WillBeCompletedAfterAnim() || M3Core.Instance.TurnsManager.Turns == 0)
                return;
            var prevStep = CurStep;
            curStepNum++;
            // Passing the last step deactivates the tutorial, CurStep becomes null, and the null
            // branch below clears highlights and re-enables input.
            if (curStepNum >= CurScenario.steps.Count)
            {
                IsTutorialActive = false;
            }
            else
            {
                // A step without text leaves the UI hidden by the Hide call above.
                if (!String.IsNullOrEmpty(CurStep.text))
                {
                    TutorialUI.Show(CurStep.textPos, CurStep.text, CurStep);
                }
            }

            if (CurStep != null)
            {
                // Only one highlight applies at a time, chosen in the order task, accumulated
                // bomb, spoon, otherwise cleared.
                if (CurStep.highlightTask)
                {
                    TutorialUI.HighlightTasks();
                }
                else if (CurStep.highlightAccumulatedBomb)
                {
                    TutorialUI.HighlightAccumulatedBomb();
                }
                else if (CurStep.highlightSpoon)
                {
                    TutorialUI.HighlightSpoon();
                }
                else
                {
                    TutorialUI.ResetHighlight();
                }

                // Steps that block input disable it; any other step turns input back on if a
                // previous step left it off.
                if (CurStep.blockInput)
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new DisableInput_LogicProcess());
                }
                else if (!M3Core.Instance.InputManager.IsActive)
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new EnableInput_LogicProcess());
                }

                if (CurStep.openFreeSpoonsWindow)
                {
                    // Guarantees at least 3 before the window opens: a count of 1 adds 2, and 3 or
                    // more is left as is.
                    var count = _gameSession.PlayerProgress.Items.GetItemCount("trickHummer");
                    if (count < 3)
                    {
                        Debug.LogError("Tutorial - spoons amount <3");
                        _gameSession.PlayerProgress.Items.SetDelta("trickHummer", 3-count, 0, "hotfix_tutorial");
                    }
                    UiManager.GetOrCreateUi<FreeBoostersUI>(_gameSession).InitializeTutorialSpoons().ShowWindow();
                }
            }
            else
            {
                TutorialUI.ResetHighlight();
                if (!M3Core.Instance.InputManager.IsActive)
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new EnableInput_LogicProcess());
                }
            }

            // Hints are shown again only when moving from a hint-blocked step to a step that does
            // not block them, or to no step.
            bool blockedHintOld = false;
            bool blockedHintNew = false;
            if (prevStep != null)
            {
                blockedHintNew = prevStep.isNormalHintsBlocked;
            }
            if (CurStep != null)
            {
                blockedHintOld = CurStep.isNormalHintsBlocked;
            }
            if (blockedHintNew && !blockedHintOld)
            {
                M3Core.Instance.HintManager.ShowHint();
            }

            // Trick counts are refreshed whenever a step was left or entered, since steps can
            // override trick usage.
            if (prevStep != null || CurStep != null)
            {
                M3Core.Instance._mainUi.TrickPanelHorizontal.UpdateItemsCount(_gameSession);
            }
        }

        public void OnGridStable()
        {
            // Steps that wait for a bomb callback, bonus destruction or the bomb highlight are
            // held here; any other step, including the start at -1 and a step with a pending move,
            // advances on the next stable board.
            if (!IsTutorialActive)
                return;
            if (CurStep != null)
            {
                if (CurStep.onAccumulatedBombSpawned != null)
                    return;
                if (CurStep.accumulatedBombTargetSelector != null)
                    return;
                if (CurStep.isWaitingForBonusDestroy)
                    return;
                if (CurStep.highlightAccumulatedBomb)
                    return;
            }

            NextStep();
        }

        public void OnMoveMade()
        {
            // Clearing the move marks it done, which lets OnUIClicked advance the step afterwards.
            if (CurStep != null && CurStep.move != null)
            {
                CurStep.move = null;
                HideUI();
            }
        }

        public void OnUIClicked()
        {
            // Clicks never advance a step with a pending move, nor spoon or trick steps, which
            // wait for their own events.
            if (CurStep != null && CurStep.move != null)
            {
                return;
            }

            if (CurStep != null && (CurStep.highlightSpoon || CurStep.isTrickUsageOverrided))
            {
                return;
            }
            
            NextStep();
        }

        public void Complete()
        {
            // Destroys the TutorialUI registered with UiManager.
            UiManager.Destroy<TutorialUI>();
        }

        public void HideUI()
        {
            if (TutorialUI != null)
            {
                TutorialUI.Hide();
            }
        }

        public List<Chip> FilterAccumulatedBombTargets(List<Chip> chips)
        {
            // Without a selector the list is returned unchanged; otherwise input is disabled, the
            // list is filtered once, and the cursor moves on to the input-blocking step that waits
            // for the spawn.
            if (CurStep?.accumulatedBombTargetSelector == null)
                return chips;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DisableInput_LogicProcess());
            chips = CurStep.accumulatedBombTargetSelector(chips);
            NextStep();
            return chips;
        }

        public void OnAccumulatedBombSpawned(IPoint pos)
        {
            // Only a step carrying the spawn callback reacts; that callback appends the move step
            // and advances.
            CurStep?.onAccumulatedBombSpawned?.Invoke(pos);
        }

        public void OnFreeBoostersWindowClosed()
        {
            // Only the step that opened the window advances when it closes.
            if (CurStep == null || !CurStep.openFreeSpoonsWindow)
            {
                return;
            }
            
            NextStep();
        }

        public void OnTrickSelected(string trickId)
        {
            // Only "trickHummer" advances a spoon or override step; other trick ids are ignored.
            if (CurStep == null || !(CurStep.highlightSpoon || CurStep.isTrickUsageOverrided))
            {
                return;
            }

            if (trickId == "trickHummer")
            {
                NextStep();
            }
        }

        public void OnTrickHummerUsed()
        {
            if (CurStep == null || !CurStep.isTrickUsageOverrided)
            {
                return;
            }
            NextStep();
        }

        public void CheckNextStepByTimer(TutorialStep timerStep)
        {
            // Reference equality ignores timers started for a step that is no longer current.
            if (CurStep != null && timerStep == CurStep)
            {
                NextStep();
            }
        }

        public void CheckDestroy(HitReasonBase hitReason, Cell cell)
        {
            if (CurStep == null || !CurStep.isWaitingForBonusDestroy)
            {
                return;
            }

            // Only destroying a chip that has a bonus type ends a waiting step; plain chips do
            // not.
            if (cell.Chip.Properties.BonusType != BonusType.NONE)
            {
                NextStep();
            }
        }
    }

    /// <summary>
    /// Matched to the level by levelIndex; the two lock flags are read by the lock and block
    /// properties even when the scenario has no steps.
    /// </summary>
    public class TutorialScenario
    {
        public int levelIndex;
        public List<TutorialStep> steps;
        public bool spoonLocked;
        public bool accumulatedBombLocked;
    }

    public class TutorialStep
    {
        public Move move;
        public List<IPoint> additionalPosesToHighlight;
        public bool highlightTask;
        public bool highlightAccumulatedBomb;
        public bool highlightSpoon;
        public bool isNormalHintsBlocked;
        public bool blockInput;
        /// <summary>
        /// Applied once, in FilterAccumulatedBombTargets; its presence also keeps OnGridStable from
        /// advancing.
        /// </summary>
        public Func<List<Chip>, List<Chip>> accumulatedBombTargetSelector;
        /// <summary>
        /// Invoked with the bomb's cell when it spawns; its presence also keeps OnGridStable from
        /// advancing.
        /// </summary>
        public Action<IPoint> onAccumulatedBombSpawned;
        public bool openFreeSpoonsWindow;
        public bool isWaitingForBonusDestroy;
        public bool isTrickUsageOverrided;
        public string text;
        public Direction textPos;
    }
}
