/*
 * Builds one timed process that places start boosters on the board, using either the boosters the
 * player selected or the reward boosters of a ConfectumModel. GetSpawnProcess picks random
 * eligible chips and turns the booster list into bonus types. It then queues, under one
 * RootProcess, an input lock, the UI show, one spawn process per bonus, the UI hide and an input
 * unlock. Chips already given a booster are kept in _used across calls until Clear runs, and the
 * caller's booster collection is emptied once a process is built. Break force-completes the spawn
 * and wave processes recorded on the selected-booster path.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.UI;
using LoadableContent.Confectum;
using Match3.Processes;
using UI;
using Utils;

namespace Match3
{
    public class StartBoostersManager
    {
        private readonly GameSession _session;
        private readonly M3Core _core;
        private readonly StartBoostersInfo _boosters;
        private readonly ConfectumModel _confectum;
        /// <summary>
        /// Reward boosters read once from the confectum's reward config; null when no confectum is
        /// passed in.
        /// </summary>
        private readonly List<StartBooster> _confectumBoosters;

        /// <summary>
        /// Spawn and wave processes started for selected boosters, kept so that Break can
        /// force-complete them.
        /// </summary>
        private readonly List<LogicProcessBase> _spawned;
        /// <summary>
        /// Chips already given a booster; both paths skip these, so no chip is picked twice until
        /// Clear runs.
        /// </summary>
        private readonly List<Chip> _used;
        
        public StartBoostersManager(GameSession session, M3Core core, StartBoostersInfo boosters, ConfectumModel confectum)
        {
            _session = session;
            _core = core;
            _boosters = boosters;
            _confectum = confectum;
            _confectumBoosters = confectum?.RewardConfig.GetBoosters();

            _spawned = new List<LogicProcessBase>();
            _used = new List<Chip>();
        }

        public LogicProcessBase GetSelectedSpawnProcess()
        {
            return GetSpawnProcess(_boosters?.selectedBoosters, false);
        }

        public LogicProcessBase GetConfectumSpawnProcess()
        {
            // While a tutorial is active no reward boosters are spawned, and the reward list is
            // left untouched for a later call.
            if (_core.TutorialManager.IsTutorialActive) return null;
            return GetSpawnProcess(_confectumBoosters, true);
        }

        private LogicProcessBase GetSpawnProcess(ICollection<StartBooster> boosters, bool confectum)
        {
            if (boosters == null || boosters.Count == 0) return null;

            var root = new RootProcess(confectum ? 3f : 0);
            root.EnqueueNextSerialProcess(new DisableInput_LogicProcess());
            root.EnqueueNextSerialProcess(ShowUI());

            // Candidates are chips whose top model is exactly ChipModelColor, with subclasses
            // excluded, and that are neither frozen nor protected from hits; shuffling makes the
            // FirstOrDefault calls below pick at random.
            var colorChips = M3Core.Instance.Grid.GetChipsByFunc(chip =>
                    chip.TopModel != null && chip.TopModel.GetType() == typeof(ChipModelColor) &&
                    !chip.States.Freezed.Exists() && !chip.States.ProtectedFromHit.Exists());
            colorChips.Shuffle(M3Core.Instance.Random);

            var accBombChips = M3Core.Instance.OnGridStableManagers.AccumulatedBombManager
                .GetChipsAvailableForSpawnAccumulatedBomb();
            accBombChips.Shuffle(M3Core.Instance.Random);
            
            // Each booster expands to bonus types: BombAndCross gives BOMB and CROSS,
            // RainbowAndBlast gives BLAST plus one accumulated bomb, and Rainbow gives only an
            // accumulated bomb.
            var bonusesToSpawn = new List<BonusType>();
            var accCount = 0;
            foreach (var b in boosters)
            {
                switch (b.Type)
                {
                    case StartBoosterType.BombAndCross:
                        bonusesToSpawn.Add(BonusType.BOMB);
                        bonusesToSpawn.Add(BonusType.CROSS);
                        break;
                    case StartBoosterType.Rainbow:
                        accCount++;
                        break;
                    case StartBoosterType.RainbowAndBlast:
                        accCount++;
                        bonusesToSpawn.Add(BonusType.BLAST);
                        break;
                }
            }

            bonusesToSpawn.Shuffle(M3Core.Instance.Random);
            // Accumulated bombs are inserted after the shuffle, so they always come first;
            // BombAndCross plus RainbowAndBlast yields ACCUMULATED_BOMB followed by BOMB, CROSS
            // and BLAST in random order.
            for (int i = 0; i < accCount; i++) bonusesToSpawn.Insert(0, BonusType.ACCUMULATED_BOMB);

            // For reward boosters, every bonus must find its own unused chip before anything
            // spawns; if one is missing, null is returned before any chip is marked used or the
            // list is cleared, so a later call can try again.
            if (confectum)
            {
                var check = new List<Chip>();
                foreach (var b in bonusesToSpawn)
                {
                    var chip = (b == BonusType.ACCUMULATED_BOMB ? accBombChips : colorChips)
                        .FirstOrDefault(a => !_used.Contains(a) && !check.Contains(a));
                    if (chip == null) return null;
                    
                    check.Add(chip);
                }
            }

            var ind = 0;
            foreach (var b in bonusesToSpawn)
            {
                // On the selected path, a bonus that finds no free chip is skipped without
                // spawning.
                var chip = (b == BonusType.ACCUMULATED_BOMB ? accBombChips : colorChips)
                    .FirstOrDefault(a => !_used.Contains(a));
                if (chip != null)
                {
                    _used.Add(chip);

                    var cell = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                    LogicProcessBase sBooster;
                    if (confectum)
                    {
                        sBooster = new SpawnConfectumBoosterLogicProcess(_confectum, cell, b,
                            "booster_appears_" + ++ind);
                        // Reward boosters run in parallel, and child n starts n/count seconds in;
                        // with three bonuses that is about 0.33, 0.67 and 1.0 s.
                        root.AddChild(sBooster, FrameManager.TimeToFrames(ind * 1.0f / bonusesToSpawn.Count));
                    }
                    else
                    {
                        // Selected boosters run one after another, with names numbered from 1 as
                        // on the reward path.
                        sBooster = new SpawnStartBooster_LogicProcess(cell, b, "booster_appears_" + (ind + 1));
                        root.EnqueueNextSerialProcess(sBooster);
                        HandleWaveProcess(chip, ind++);
                        _spawned.Add(sBooster);
                    }
                }
            }

            // Emptying the caller's collection makes later calls with it stop at the empty-count
            // check and return null.
            boosters.Clear();
            root.EnqueueNextSerialProcess(HideUI());
            root.EnqueueNextSerialProcess(new EnableInput_LogicProcess());

            return root;
        }

        /// <summary>
        /// Starts a wave process on each static fallable chip in the cells returned around the
        /// booster chip, pointing away from that chip. The delay grows by 0.4 s per booster index:
        /// index 0 starts at about 0.36 s and index 1 at about 0.76 s. These processes go straight
        /// to the process manager rather than under the root, and are recorded in _spawned.
        /// </summary>
        private void HandleWaveProcess(Chip chip, int boosterInd)
        {
            M3Core.Instance.Grid.GetCellsInRectOfCenter(chip.Pos, 1, 1)
                .Select(a => a.Chip)
                .Where(b => b != null && b.IsStaticFallable())
                .ToList()
                .Do(a =>
                {
                    var waveProcess = new StartBoosterWave_LogicProcess(a,
                        (a.GameObject.transform.position - chip.GameObject.transform.position).normalized);
                    _spawned.Add(waveProcess);
                    var delay = boosterInd * 0.4f + 0.35999998f;
                    M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(waveProcess, delay);
                });
        }
        
        public void Break()
        {
            foreach (var c in _spawned) c.ForceComplete();

            _spawned.Clear();
        }

        /// <summary>
        /// Forgets used chips so that a later spawn can pick them again.
        /// </summary>
        public void Clear()
        {
            _used.Clear();
        }
        
        /// <summary>
        /// Wrapped in an immediate process so the UI shows when the root reaches this step, not
        /// when the process is built.
        /// </summary>
        private LogicProcessBase ShowUI()
        {
            return new CustomImmediate_LogicProcess(null,
                () =>
                {
                    var ui = UiManager.GetOrCreateUi<SpawnStartBoostersUI>(_session);
                    ui.Show();
                });
        }
        
        private LogicProcessBase HideUI()
        {
            return new CustomImmediate_LogicProcess(null,
                () =>
                {
                    var ui = UiManager.GetOrCreateUi<SpawnStartBoostersUI>(_session);
                    ui.Hide();
                });
        }
    }
}
