/*
 * Tracks the doughs on the board and spreads a new dough onto one eligible chip next to an
 * existing dough. StartCheck queues a delayed check process. OnGridStable first drops doughs whose
 * GameObject is gone, then runs DoCreate if an unfinished check is pending or a retry is waiting,
 * and then force-completes and clears all checks. When every candidate chip is still falling,
 * DoCreate sets a waiting flag, and Update retries at most every 0.05 seconds until an attempt
 * settles. Cells passed to AddExcludedCell are skipped as targets until OnMoveMade clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using UnityEngine;
using Utils;

namespace Match3
{
    [Serializable]
    public class DoughManager
    {
        /// <summary>
        /// Doughs whose GameObject has become null stay in this list until OnGridStable or
        /// UpdateVisual prunes them, and the DoughExists lookups skip them in the meantime.
        /// </summary>
        public List<ChipModelDough> doughs;

        /// <summary>
        /// Checks queued by StartCheck. At grid-stable time, any entry not yet force-completed
        /// triggers one spawn attempt.
        /// </summary>
        public List<CheckDoughSpawn_LogicProcess> checkProcesses;

        /// <summary>
        /// True only after an attempt found candidates that were all falling. While it is set,
        /// Update keeps calling DoCreate.
        /// </summary>
        private bool isWaitingForStableChip;

        /// <summary>
        /// Time.time of the last retry from Update. It starts at zero, so the first retry fires as
        /// soon as the game clock passes 0.05.
        /// </summary>
        private float lastStableChipCheckTime;

        /// <summary>
        /// AddExcludedCell does not check for duplicates, so a cell can appear here more than once
        /// until OnMoveMade clears the list.
        /// </summary>
        private List<Cell> excludedCells;

        public DoughManager()
        {
            doughs = new List<ChipModelDough>();
            checkProcesses = new List<CheckDoughSpawn_LogicProcess>();
            excludedCells = new List<Cell>();
        }

        /// <summary>
        /// The process is added to the list before it is started, so an OnGridStable that arrives
        /// during the delay already counts it.
        /// </summary>
        public void StartCheck(float delay = 0.5f)
        {
            CheckDoughSpawn_LogicProcess logicProcess = new CheckDoughSpawn_LogicProcess();
            checkProcesses.Add(logicProcess);
            
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(logicProcess, delay);
        }

        /// <summary>
        /// The retry flag is set only when nothing spawned and every candidate was falling. Any
        /// other outcome clears it: a spawn, no doughs, or no candidates at all.
        /// </summary>
        public void DoCreate()
        {
            bool onlyFallingChipsExists;
            bool dummy = CreateDough(out onlyFallingChipsExists);
            
            if (!dummy && onlyFallingChipsExists)
            {
                isWaitingForStableChip = true;
            }
            else
            {
                isWaitingForStableChip = false;
            }
        }

        /// <summary>
        /// The order matters. Destroyed doughs are pruned first so they offer no neighbours. The
        /// waiting flag is cleared last, so even a fresh all-falling result from DoCreate here does
        /// not keep Update retrying.
        /// </summary>
        public void OnGridStable()
        {
            doughs.RemoveAll(a => a.GameObject == null);
        
            if (checkProcesses.Count(a => !a.IsForceCompleted) > 0 || isWaitingForStableChip)
            {
                DoCreate();
                // Every check is force-completed before the list is emptied, so none of them stays
                // referenced here after this call.
                checkProcesses.Do(a => a.ForceComplete());
            }
            
            checkProcesses.Clear();
            
            isWaitingForStableChip = false;
        }

        /// <summary>
        /// Pending checks are force-completed but kept in the list. UpdateVisual then prunes
        /// destroyed doughs and refreshes the rest.
        /// </summary>
        public void OnDoughHit(ChipModelDough dough)
        {
            checkProcesses.Do(a => a.ForceComplete());
            UpdateVisual();
        }

        /// <summary>
        /// Returns true only when a spawn process was started. The out value is true only when
        /// candidates existed and every one of them was falling.
        /// </summary>
        private bool CreateDough(out bool onlyFallingChipsExists)
        {
            onlyFallingChipsExists = false;
            
            if  (!HaveDoughs())
            {
                return false;
            }
            
            List<Chip> suitableChips = new List<Chip>();
            
            foreach (ChipModelDough dough in doughs)
            {
                TryAddSuitableChips(dough, suitableChips);
            }
            
            if (suitableChips.Count == 0)
            {
                return false;
            }
            
            // The list is known to be non-empty here, so All gives a real answer rather than the
            // vacuous true it returns for an empty list.
            onlyFallingChipsExists = suitableChips.All(a => a.States.Falling.Exists());
            
            if(onlyFallingChipsExists)
            {
                return false;
            }

            // Not every candidate is falling, so at least one chip survives this filter.
            suitableChips = suitableChips.Where(a => !a.States.Falling.Exists()).ToList();

            Chip chipToSpawn = null;

            // A chip next to two doughs was added twice, so after the shuffle it is twice as
            // likely to be picked.
            suitableChips.Shuffle(M3Core.Instance.Random);
            
            // Chips carrying a ChipModelAddMoves model are only a fallback. If the first list is
            // empty, every remaining chip lands in the second list, so index 0 exists there.
            List<Chip> chipsExceptRowColumnChip = suitableChips.Where(chip => !chip.Models.Any(a => a is ChipModelAddMoves)).ToList();
            List<Chip> rowColumChips = suitableChips.Where(chip => chip.Models.Any(a => a is ChipModelAddMoves)).ToList();
            
            if (chipsExceptRowColumnChip.Count > 0)
            {
                chipToSpawn = chipsExceptRowColumnChip[0];
            }
            else
            {
                chipToSpawn = rowColumChips[0];
            }

            Cell cell = M3Core.Instance.Grid.GetCell(chipToSpawn.Pos);
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new SpawnDough_LogicProcess(cell));
            
            return true;
        }

        /// <summary>
        /// A frozen dough offers nothing. Otherwise its four orthogonal neighbours are tested, and
        /// their order does not matter because CreateDough shuffles the candidates.
        /// </summary>
        private void TryAddSuitableChips(ChipModelDough dough, List<Chip> chips)
        {
            if (dough.rootChip.States.Freezed.Exists())
            {
                return;
            }
            
            TryAddSuitableChip(dough.rootChip.Pos, new IPoint(dough.rootChip.Pos.X - 1, dough.rootChip.Pos.Y), chips);
            TryAddSuitableChip(dough.rootChip.Pos, new IPoint(dough.rootChip.Pos.X, dough.rootChip.Pos.Y - 1), chips);
            TryAddSuitableChip(dough.rootChip.Pos, new IPoint(dough.rootChip.Pos.X + 1, dough.rootChip.Pos.Y), chips);
            TryAddSuitableChip(dough.rootChip.Pos, new IPoint(dough.rootChip.Pos.X, dough.rootChip.Pos.Y + 1), chips);
        }
        
        /// <summary>
        /// To be added, a neighbour needs all of the following. There is no wall from the dough,
        /// the cell exists and holds a chip, and the cell is not excluded. The chip has no dough
        /// model, its top model is a colour, accumulated bomb or add-moves model, and it is neither
        /// frozen nor protected from hits.
        /// </summary>
        private void TryAddSuitableChip(IPoint doughPos, IPoint posToAdd, List<Chip> chips)
        {
            if (M3Core.Instance.WallManager.HasWallBetweenCells(doughPos, posToAdd))
            {
                return;
            }

            Cell neighbourCell = M3Core.Instance.Grid.GetCellSafe(posToAdd.X, posToAdd.Y);
            if (neighbourCell != null && neighbourCell.Chip != null && !excludedCells.Contains(neighbourCell))
            {
                if (!neighbourCell.Chip.Models.Any(a => a is ChipModelDough))
                {
                    Chip chip = neighbourCell.Chip;
                    
                    if (chip.TopModel != null && (chip.TopModel is ChipModelColor || chip.TopModel is ChipModelBonusAccumulatedBomb || chip.TopModel is ChipModelAddMoves))
                    {
                        if (!chip.States.Freezed.Exists() && !chip.States.ProtectedFromHit.Exists())
                        {
                            chips.Add(chip);
                        }
                    }
                }
            }
        }

        public bool HaveDoughs()
        {
            return doughs.Count > 0;
        }

        /// <summary>
        /// Adding the same instance twice is ignored, so each dough appears in the list at most
        /// once.
        /// </summary>
        public void AddDough(ChipModelDough dough)
        {
            if (doughs.Contains(dough))
            {
                return;
            }
            
            doughs.Add(dough);
        }

        /// <summary>
        /// Removing a dough also force-completes the pending checks and refreshes the visuals,
        /// through OnDoughHit.
        /// </summary>
        public void RemoveDough(ChipModelDough dough)
        {
            doughs.Remove(dough);
            
            OnDoughHit(dough);
        }

        /// <summary>
        /// For example, if the last retry ran at 10.00, the next runs on the first frame after
        /// 10.05. If DoCreate then spawns a dough or finds no candidates, the flag is cleared and
        /// the retries stop.
        /// </summary>
        public void Update()
        {
            if (isWaitingForStableChip && Time.time - lastStableChipCheckTime > 0.05f)
            {
                DoCreate();
                lastStableChipCheckTime = Time.time;
            }
        }

        /// <summary>
        /// A new move lifts every exclusion, so excluded cells can receive a dough again.
        /// </summary>
        public void OnMoveMade()
        {
            excludedCells.Clear();
        }

        public void AddExcludedCell(Cell cell)
        {
            excludedCells.Add(cell);
        }

        /// <summary>
        /// Pruning comes first, so UpdateVisual is never called on a dough whose GameObject is
        /// null.
        /// </summary>
        public void UpdateVisual()
        {
            doughs.RemoveAll(a => a.GameObject == null);
            doughs.Do_iter(a => a.UpdateVisual());
        }

        /// <summary>
        /// Unlike UpdateVisual, this does not prune destroyed doughs first.
        /// </summary>
        public void InitVisual()
        {
            doughs.Do_iter(a => a.UpdateVisual());
        }

        public bool DoughExists(IPoint pos)
        {
            return DoughExists(pos.X, pos.Y);
        }

        /// <summary>
        /// Matches on the position of the dough's root chip and ignores doughs whose GameObject is
        /// null.
        /// </summary>
        public bool DoughExists(int x, int y)
        {
            foreach (ChipModelDough dough in doughs)
            {
                if (dough.rootChip.Pos.X == x && dough.rootChip.Pos.Y == y && dough.GameObject != null)
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Returns the first live dough rooted at that position. When there is none, the out value
        /// is null.
        /// </summary>
        public bool DoughExists(int x, int y, out ChipModelDough dough)
        {
            foreach (ChipModelDough d in doughs)
            {
                if (d.rootChip.Pos.X == x && d.rootChip.Pos.Y == y && d.GameObject != null)
                {
                    dough = d;

                    return true;
                }
            }

            dough = null;

            return false;
        }

        /// <summary>
        /// Each position adds at most one dough. The results come in the order (-1,0), (0,-1),
        /// (+1,0), (0,+1), followed by the four diagonals when includeDiagonal is set.
        /// </summary>
        public List<ChipModelDough> GetNeighbourDoughs(IPoint pos, bool includeDiagonal)
        {
            List<ChipModelDough> resultList = new List<ChipModelDough>();

            ChipModelDough dough;
            
            if (DoughExists(pos.X - 1, pos.Y, out dough))
            {
                resultList.Add(dough);
            }
            
            if (DoughExists(pos.X, pos.Y - 1, out dough))
            {
                resultList.Add(dough);
            }
            
            if (DoughExists(pos.X + 1, pos.Y, out dough))
            {
                resultList.Add(dough);
            }
            
            if (DoughExists(pos.X, pos.Y + 1, out dough))
            {
                resultList.Add(dough);
            }

            if (includeDiagonal)
            {
                if (DoughExists(pos.X - 1, pos.Y - 1, out dough))
                {
                    resultList.Add(dough);
                }
                
                if (DoughExists(pos.X + 1, pos.Y - 1, out dough))
                {
                    resultList.Add(dough);
                }
                
                if (DoughExists(pos.X + 1, pos.Y + 1, out dough))
                {
                    resultList.Add(dough);
                }
                
                if (DoughExists(pos.X - 1, pos.Y + 1, out dough))
                {
                    resultList.Add(dough);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Starts a spawn at the given cell directly, without any of the wall, exclusion, freeze or
        /// model checks.
        /// </summary>
        public void DBG_CreateDoughAt(Cell cell)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new SpawnDough_LogicProcess(cell));
        }
    }
}
