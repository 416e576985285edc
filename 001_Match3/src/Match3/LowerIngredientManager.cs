/*
 * Decides when ingredient chips should drop onto the board for the lower-ingredient task. A total
 * still owed is set at task init. A per-turn allowance grows by one each time the ratio of Turns
 * to the level's move count reaches the next threshold, and it shrinks as ingredients are
 * generated, never going above the total. While a jar generator produces ingredients, generation
 * moves from the normal path to the jar path. Exit cells come from the level, and cheat-placed
 * exits are added on top when cheats are on.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3
{
    public class LowerIngredientManager
    {
        private readonly bool[,] _ingredientsExits;

        /// <summary>
        /// Thresholds as fractions, read strictly by index and paired slot by slot with
        /// _ingredientsOnTurnIncreased.
        /// </summary>
        private readonly float[] INGREDIENTS_ON_TURNS_PERCENTS;
        private int ingredientsToGenerateTotal;
        public int IngredientsToGenerateOnTurn { get; private set; }
        private bool[] _ingredientsOnTurnIncreased;

        public bool JarWithIngredientsExists;

        public bool IsAllIngredientsGenerated => ingredientsToGenerateTotal <= 0;

        private Dictionary<IPoint, GameObject> CheatExits;

        public LowerIngredientManager(Grid grid, ILevelStructure levelStructure)
        {
            List<int> params_ingredientsOnTurnsPercents = levelStructure.GetParams().ingredientsOnTurnsPercents;
            
            if (params_ingredientsOnTurnsPercents == null || params_ingredientsOnTurnsPercents.Count == 0)
            {
                // Without level params the default thresholds apply, each with its own unused
                // flag.
                INGREDIENTS_ON_TURNS_PERCENTS = new[] { 0.7f, 0.4f, 0.1f };
                _ingredientsOnTurnIncreased = new bool[3];
            }
            else
            {
                // The list is reordered before conversion because the update loop reads the
                // thresholds by index. Each percent is then divided by 100, so 40 becomes 0.4, and
                // a flag array of matching length is built with every flag false.
                params_ingredientsOnTurnsPercents = params_ingredientsOnTurnsPercents
                    .SortByDescending((a, b) => a < b, false).ToList();
                
                INGREDIENTS_ON_TURNS_PERCENTS = params_ingredientsOnTurnsPercents
                    .Select(a => a / 100f).ToArray();

                _ingredientsOnTurnIncreased = params_ingredientsOnTurnsPercents
                    .Select(a => false).ToArray();
            }
            
            _ingredientsExits = LevelInitializeHelper.InitializeIngredientsExits(grid, levelStructure);
            // Reads BornManager through M3Core, so the born tuners must already exist when this
            // manager is built.
            JarWithIngredientsExists = IsJarWithIngredientsExists();
        }

        public void OnTaskInit(LevelTaskProgress_LowerIngredient task)
        {
            int generateCount = task.Amount;
            // Penguin ingredients already on the grid count toward the amount: a task of 5 with 2
            // on the board leaves 3 to generate.
            generateCount -= M3Core.Instance.Grid.CountChipsByFunc(Common.ChipIsIngredientPenguin);
            ingredientsToGenerateTotal = Mathf.Max(0, generateCount);
        }

        private bool IsJarWithIngredientsExists()
        {
            TunerBornBase[,] borns = M3Core.Instance.BornManager.Borns;
            int rows = borns.GetUpperBound(0);
            int columns = borns.GetUpperBound(1);
            for (int row = borns.GetLowerBound(0); row <= rows; row++)
            {
                for (int col = borns.GetLowerBound(1); col <= columns; col++)
                {
                    var born = borns[row, col] as TunerBornJar;
                    if (born != null)
                    {
                        if (born.TypesToGenerate.Contains(JarGenerateType.INGRIDIENT_CAT))
                            return true;
                    }
                }
            }
            return false;
        }

        public bool IngredientExitExists(IPoint pos)
        {
            var exists = _ingredientsExits[pos.X, pos.Y];
            // Cheat exits count only while cheats are enabled; level-defined exits always count.
            if (Match3CheatHelper.IsCheatsEnabled)
            {
                exists = exists || CheatExits != null && CheatExits.ContainsKey(pos);
            }
            return exists;
        }

        private void UpdateIngredientsToGenerateInternal(int num)
        {
            // The allowance is clamped to the range 0 to ingredientsToGenerateTotal. With a total
            // of 1, an allowance of 1 plus 1 stays 1.
            IngredientsToGenerateOnTurn = Mathf.Max(0, IngredientsToGenerateOnTurn + num);
            IngredientsToGenerateOnTurn = Mathf.Min(IngredientsToGenerateOnTurn, ingredientsToGenerateTotal);
        }
        
        public void UpdateIngredientsToGenerateOnTurn()
        {
            // Without a lower-ingredient task the allowance is left unchanged.
            if (M3Core.Instance.LevelTasksProgress.GetTask<LevelTaskProgress_LowerIngredient>() == null)
                return;

            float curTurn = M3Core.Instance.TurnsManager.Turns;
            float maxTurn = M3Core.Instance.LevelStructure.GetMovesCount();

            // Float division: 7 turns of 10 moves gives 0.7.
            float curProgress = curTurn / maxTurn;

            // Only the first unused threshold is checked, and the loop stops after it either way,
            // so at most one is used per call. With thresholds 0.7, 0.4, 0.1 and progress 0.8, the
            // 0.7 threshold fails and nothing changes. At 0.7 it passes, adds one, and is marked
            // used; the 0.4 threshold is checked on a later call.
            for (int i = 0; i < INGREDIENTS_ON_TURNS_PERCENTS.Length; i++)
            {
                if (!_ingredientsOnTurnIncreased[i])
                {
                    if (!(INGREDIENTS_ON_TURNS_PERCENTS[i] >= curProgress))
                        break;
                    
                    UpdateIngredientsToGenerateInternal(1);
                    _ingredientsOnTurnIncreased[i] = true;
                    break;
                }
            }
        }

        public bool NeedGenerateIngredient()
        {
            // Normal generation is held back while a jar produces ingredients. The jar path uses
            // NeedGenerateIngredientByJar, which checks only the allowance.
            return IngredientsToGenerateOnTurn > 0 && !JarWithIngredientsExists;
        }

        public bool NeedGenerateIngredientByJar()
        {
            return IngredientsToGenerateOnTurn > 0;
        }

        public void OnIngredientGenerated()
        {
            // Both the allowance and the total drop by one, so the allowance stays no larger than
            // the total.
            UpdateIngredientsToGenerateInternal(-1);
            ingredientsToGenerateTotal = Mathf.Max(0, ingredientsToGenerateTotal - 1);
        }

        public void OnIngredientDestroyed()
        {
            // A destroyed ingredient adds one back to the allowance but not to the total, so the
            // cap still applies.
            UpdateIngredientsToGenerateInternal(1);
        }

        public bool SeekIngredientUnderCell(int col, int row, int deep)
        {
            // Grid calls below take (y, x): y holds the column and x the row, so x++ steps one row
            // down.
            var x = row;
            var y = col;
            var teleportIn = (TunerTeleportBase)null;
            for (var i = 0; i < deep; i++)
            {
                var teleport = M3Core.Instance.TeleportManager.GetTeleportByOutPoint(new IPoint(y, x)); 
                // Reaching a teleport's out cell is allowed only right after jumping through that
                // same teleport; any other out cell ends the search with false. Empty-hole
                // teleports are skipped by this rule.
                if (teleport != null && !(teleport is TunerTeleport_EmptyHoles))
                {
                    if (teleportIn!=null && teleportIn==teleport)
                        teleportIn = null;
                    else
                        return false;
                }
                var cell = M3Core.Instance.Grid.GetCellSafe(y, x);
                if (cell != null && cell.Chip != null && cell.Chip.Properties.HasIngredientPenguin)
                    return true;
                // A teleport entrance jumps the walk to its exit instead of the next row, and
                // remembers that teleport for the out-cell check.
                var t = M3Core.Instance.TeleportManager.GetTeleportByInPoint(new IPoint(y, x));
                if (t != null)
                {
                    y = t.Out.X;
                    x = t.Out.Y;
                    teleportIn = t;
                }
                else
                {
                    x++;
                }
            }

            // After deep steps, the final cell counts only if its penguin chip is currently
            // falling.
            var cellBottom = M3Core.Instance.Grid.GetCellSafe(y, x);
            if (cellBottom != null && cellBottom.Chip != null && cellBottom.Chip.Properties.HasIngredientPenguin && cellBottom.Chip.States.Falling.Exists())
                return true;

            return false;
        }

        public void CheatToggleExit(IPoint pos)
        {
            // Level-defined exits cannot be toggled. A cheat exit is added together with its
            // visual, or removed and its visual destroyed.
            if (_ingredientsExits[pos.X, pos.Y])
                return;

            if (CheatExits == null)
                CheatExits = new Dictionary<IPoint, GameObject>();

            if (CheatExits.ContainsKey(pos))
            {
                GameObject.Destroy(CheatExits[pos]);
                CheatExits.Remove(pos);
            }
            else
            {
                CheatExits.Add(pos, VisualFactory.CreateVisualIngredientOut(pos.X, pos.Y));
            }
        }
    }
}
