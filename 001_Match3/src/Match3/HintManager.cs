/*
 * Finds the swaps that would form a match and shows the best one as a hint. GetAllPossibleMoves
 * scans every matchable chip against four offset patterns, adds the moves offered by the
 * accumulated bomb manager, removes duplicates and, during a tutorial, keeps only the tutorial
 * move. GetBestMoveForHint scores each move by swapping its chips on the live grid, taking the
 * largest match type found, and swapping back. ShowHint hides any current hint before starting a
 * show process for the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Weldavo.Core.Extensions;

using Utils;

namespace Match3
{
    /// <summary>
    /// Each numbered group is a pattern. The shouldBeArranged offsets must hold chips with the
    /// scanned chip's matching value. Then every possibleMove[i] offset that holds such a chip is
    /// swapped by moveDirection[i]. Each possibleMove list and its moveDirection list are read by
    /// the same index, so they must keep equal lengths.
    /// </summary>
    public class GetAllPossibleMovesConst
    {
        /// <summary>
        /// Pattern 1 is a horizontal pair at x and x+1. For example, a matching chip at (x-2,y)
        /// moved by (1,0) lands on (x-1,y) and completes a row of three.
        /// </summary>
        public List<IPoint> shouldBeArranged1 = new List<IPoint>()
        {
            new IPoint(1, 0),
        };

        public List<IPoint> possibleMove1 = new List<IPoint>()
        {
            new IPoint(-2, 0),
            new IPoint(-1, -1),
            new IPoint(-1, 1),
            new IPoint(2, -1),
            new IPoint(2, 1),
            new IPoint(3, 0),
        };

        public List<IPoint> moveDirection1 = new List<IPoint>()
        {
            new IPoint(1, 0),
            new IPoint(0, 1),
            new IPoint(0, -1),
            new IPoint(0, 1),
            new IPoint(0, -1),
            new IPoint(-1, 0),
        };

        /// <summary>
        /// Pattern 2 is a horizontal gap, with chips at x and x+2. A matching chip at (x+1,y-1)
        /// moved by (0,1) fills (x+1,y).
        /// </summary>
        public List<IPoint> shouldBeArranged2 = new List<IPoint>()
        {
            new IPoint(2, 0),
        };

        public List<IPoint> possibleMove2 = new List<IPoint>()
        {
            new IPoint(1, -1),
            new IPoint(1, 1),
        };

        public List<IPoint> moveDirection2 = new List<IPoint>()
        {
            new IPoint(0, 1),
            new IPoint(0, -1),
        };

        /// <summary>
        /// Pattern 3 is the vertical counterpart of pattern 1. For example, a chip at (x,y+3) moved
        /// by (0,-1) lands on (x,y+2).
        /// </summary>
        public List<IPoint> shouldBeArranged3 = new List<IPoint>()
        {
            new IPoint(0, 1),
        };

        public List<IPoint> possibleMove3 = new List<IPoint>()
        {
            new IPoint(0, -2),
            new IPoint(-1, -1),
            new IPoint(1, -1),
            new IPoint(-1, 2),
            new IPoint(1, 2),
            new IPoint(0, 3),
        };

        public List<IPoint> moveDirection3 = new List<IPoint>()
        {
            new IPoint(0, 1),
            new IPoint(1, 0),
            new IPoint(-1, 0),
            new IPoint(1, 0),
            new IPoint(-1, 0),
            new IPoint(0, -1),
        };

        /// <summary>
        /// Pattern 4 is the vertical counterpart of pattern 2. A chip at (x-1,y+1) moved by (1,0)
        /// fills the gap at (x,y+1).
        /// </summary>
        public List<IPoint> shouldBeArranged4 = new List<IPoint>()
        {
            new IPoint(0, 2),
        };

        public List<IPoint> possibleMove4 = new List<IPoint>()
        {
            new IPoint(-1, 1),
            new IPoint(1, 1),
        };

        public List<IPoint> moveDirection4 = new List<IPoint>()
        {
            new IPoint(1, 0),
            new IPoint(-1, 0),
        };
    }

    public class Hint : VisualHolder
    {
        public readonly Move Move;

        public Hint(Move move)
        {
            this.Move = move;
        }
    }
    
    [Serializable]
    public class HintManager
    {
        private Hint _hint;

        /// <summary>
        /// One instance, created on first use and shared by every HintManager.
        /// </summary>
        private static GetAllPossibleMovesConst _getAllPossibleMovesConst;
        private static GetAllPossibleMovesConst getAllPossibleMovesConst
        {
            get
            {
                if (_getAllPossibleMovesConst == null)
                {
                    _getAllPossibleMovesConst = new GetAllPossibleMovesConst();
                }

                return _getAllPossibleMovesConst;
            }
        }

        public HintManager()
        {
            _hint = null;
        }

        public void Update()
        {
        }

        /// <summary>
        /// The old hint is hidden first, so at most one hint is held at a time.
        /// </summary>
        public void ShowHint()
        {
            HideHint();

            _hint = GetHint();
            if (_hint != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new ShowHint_LogicProcess(_hint));
            }
        }

        public void HideHint()
        {
            if (_hint != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new HideHint_LogicProcess(_hint));
                _hint = null;
            }
        }

        /// <summary>
        /// Returns null while the tutorial blocks hints or when no move exists.
        /// </summary>
        private Hint GetHint()
        {
            if (M3Core.Instance.TutorialManager.IsHintsBlocked)
            {
                return null;
            }

            List<Move> allMoves = GetAllPossibleMoves(false);
            
            if (allMoves.Count == 0)
            {
                return null;
            }

            return new Hint(GetBestMoveForHint(allMoves));
        }

        /// <summary>
        /// Counting size of the biggest match on grid temporary swapping chips on a move 
        /// </summary>
        /// <param name="allMoves"></param>
        /// <returns></returns>
        public Move GetBestMoveForHint(List<Move> allMoves)
        {
            // The default is read before shuffling, so when no move scores above zero, the result
            // is the caller's original first move. An empty list throws here.
            Move bestMove = allMoves[0];
            
            float bestMoveWeight = 0; 
            
            // The fixed seed gives the same order for the same input, so ties break the same way
            // every time. The caller's list is reordered in place.
            allMoves.Shuffle(new DotNetRandom(0));

            foreach (Move move in allMoves)
            {
                float currentMoveWeight = CalculateMoveWeight(move);
                // The strict comparison keeps the earliest of equally weighted moves in the
                // shuffled order.
                if (currentMoveWeight > bestMoveWeight)
                {
                    bestMoveWeight = currentMoveWeight;
                    bestMove = move;
                }
            }

            return bestMove;
        }

        private float CalculateMoveWeight(Move move)
        {
            // Accumulated-bomb moves get a fixed weight of 1 without touching the grid.
            if (move.IsAccumulatedBombUsed)
            {
                return 1;
            }
            
            // This mutates the real grid. The second Swap below restores it, so nothing may run
            // between the two calls that relies on the original layout.
            Swap(move.Pos1, move.Pos2);
            List<MatchInfo> matches = M3Core.Instance.MatchManager.GetAllMatchesOnGrid();
            float weight = 0;
            if (matches.Count != 0)
            {
                weight = matches.Max(m => (float)m.Type);
            }
            Swap(move.Pos1, move.Pos2);
            
            return weight;
        }

        private void Swap(IPoint pos1, IPoint pos2)
        {
            Cell cell1 = M3Core.Instance.Grid.GetCell(pos1.X, pos1.Y);
            Cell cell2 = M3Core.Instance.Grid.GetCell(pos2.X, pos2.Y);
            Match3Utils.SwapChips(cell1, cell2);
        }

        /// <summary>
        /// With oneIsEnough set and no tutorial move, the method returns as soon as one chip yields
        /// moves. That early list is not deduplicated and has no bomb moves in it.
        /// </summary>
        public static List<Move> GetAllPossibleMoves(bool oneIsEnough)
        {
            List<Move> swapPairs = new List<Move>();

            Move tutorialMove = M3Core.Instance.TutorialManager.CurMove;
            
            for (int i = 0; i < M3Core.Instance.Grid.Width; i++)
            {
                for (int j = 0; j < M3Core.Instance.Grid.Height; j++)
                {
                    Cell cell = M3Core.Instance.Grid.GetCellSafe(i, j);

                    if (cell != null && cell.Chip != null && cell.Chip.CanBeMatchedNow())
                    {
                        swapPairs.AddRange(FindSwapPair(cell.Chip, getAllPossibleMovesConst.shouldBeArranged1, getAllPossibleMovesConst.possibleMove1, getAllPossibleMovesConst.moveDirection1));

                        swapPairs.AddRange(FindSwapPair(cell.Chip, getAllPossibleMovesConst.shouldBeArranged2, getAllPossibleMovesConst.possibleMove2, getAllPossibleMovesConst.moveDirection2));

                        swapPairs.AddRange(FindSwapPair(cell.Chip, getAllPossibleMovesConst.shouldBeArranged3, getAllPossibleMovesConst.possibleMove3, getAllPossibleMovesConst.moveDirection3));

                        swapPairs.AddRange(FindSwapPair(cell.Chip, getAllPossibleMovesConst.shouldBeArranged4, getAllPossibleMovesConst.possibleMove4, getAllPossibleMovesConst.moveDirection4));

                        if (oneIsEnough && swapPairs.Count > 0 && tutorialMove == null)
                        {
                            return swapPairs;
                        }
                    }
                }
            }

            swapPairs.AddRange(M3Core.Instance.OnGridStableManagers.AccumulatedBombManager.GetPossibleMoves());
            
            List<Move> distinctMoves = RemoveDuplicateMoves(swapPairs);
            
            if (tutorialMove != null)
            {
                // Kept moves are decided by Move's equality operator. If the tutorial move was not
                // found, the result is empty.
                distinctMoves.RemoveAll(a => a != tutorialMove);
            }

            return distinctMoves;
        }

        /// <summary>
        /// Keeps the first occurrence of each move in its original order. It compares with the ==
        /// operator, so equality is whatever Move defines, and the check is quadratic in the number
        /// of moves.
        /// </summary>
        private static List<Move> RemoveDuplicateMoves(List<Move> orig)
        {
            List<Move> distinctMoves = new List<Move>();
            foreach (Move move in orig)
            {
                if (!distinctMoves.Any(m => m == move))
                {
                    distinctMoves.Add(move);
                }
            }
            return distinctMoves;
        }

        /// <summary>
        /// Returns nothing unless every arranged offset matches. Each matching possibleMove offset
        /// becomes a move only when both cells hold chips that can swap now and no wall separates
        /// them.
        /// </summary>
        private static List<Move> FindSwapPair(Chip chip, List<IPoint> shouldBeArranged, List<IPoint> possibleMove, List<IPoint> moveDirection)
        {
            List<Move> swapPairs = new List<Move>();

            int x = chip.Pos.X;
            int y = chip.Pos.Y;
            int type = chip.Properties.MatchingValue;

            bool possible = true;
            for (int i = 0; i < shouldBeArranged.Count; i++)
            {
                if (!CanBeMatchedWithType(x + shouldBeArranged[i].X, y + shouldBeArranged[i].Y, type))
                {
                    possible = false;
                    break;
                }
            }

            if (possible == true)
            {
                for (int i = 0; i < possibleMove.Count; i++)
                {
                    if (CanBeMatchedWithType(x + possibleMove[i].X, y + possibleMove[i].Y, type))
                    {
                        IPoint pos1 = new IPoint(x + possibleMove[i].X, y + possibleMove[i].Y);
                        IPoint pos2 = new IPoint(pos1.X + moveDirection[i].X, pos1.Y + moveDirection[i].Y);

                        Cell cell1 = M3Core.Instance.Grid.GetCellSafe(pos1.X, pos1.Y);

                        if (cell1 == null || cell1.Chip == null || !cell1.Chip.CanSwapNow())
                        {
                            continue;
                        }

                        Cell cell2 = M3Core.Instance.Grid.GetCellSafe(pos2.X, pos2.Y);

                        if (cell2 == null || cell2.Chip == null || !cell2.Chip.CanSwapNow())
                        {
                            continue;
                        }

                        if (M3Core.Instance.WallManager.HasWallBetweenCells(pos1, pos2))
                        {
                            continue;
                        }
                        
                        swapPairs.Add(new Move(pos1, pos2, false));
                    }
                }
            }

            return swapPairs;
        }

        /// <summary>
        /// Returns false outside the grid, on an empty cell, or for a chip that cannot be matched
        /// now. Otherwise it compares matching values.
        /// </summary>
        private static bool CanBeMatchedWithType(int x, int y, int type)
        {
            Cell cell = M3Core.Instance.Grid.GetCellSafe(x, y);

            if (cell == null || cell.Chip == null || !cell.Chip.CanBeMatchedNow())
            {
                return false;
            }

            return cell.Chip.Properties.MatchingValue == type;
        }
    }
}
