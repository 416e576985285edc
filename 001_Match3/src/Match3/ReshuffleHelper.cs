/*
 * Detects a board with no legal moves and rearranges chips in place until one exists.
 * GetChipsToShuffle picks the movable chips, and whether special chips are included depends on the
 * level structure. DoReshuffle records the cells those chips occupy and repeatedly permutes the
 * chips among those same cells. It accepts a layout only when there are no ready-made matches and
 * at least one possible move, and it gives up after RESHUFFLE_TRY_COUNT attempts.
 */
using System.Linq;
using Utils;

namespace Match3
{
    public static class ReshuffleHelper
    {
        private const int RESHUFFLE_TRY_COUNT = 200;

        public static bool NeedReshuffle()
        {
            return HintManager.GetAllPossibleMoves(oneIsEnough: true).Count == 0;
        }

        public static System.Collections.Generic.List<Chip> GetChipsToShuffle()
        {
            if (M3Core.Instance.LevelStructure.NeedShuffleSpecials())
            {
                return M3Core.Instance.Grid.GetChipsByFunc(IsShuffable_SpecialsOn);
            }

            return M3Core.Instance.Grid.GetChipsByFunc(IsShuffable_SpecialsOff);
        }
        /// <summary>
        /// Accepts everything the specials-off rule accepts, and additionally accepts chips whose
        /// top model is a petard or a cog wheel. Chips that are swapping or covered by a blanket
        /// are always excluded.
        /// </summary>
        private static bool IsShuffable_SpecialsOn(Chip chip)
        {
            if (chip.States.Swaping.Exists())
            {
                return false;
            }

            if (ChipIsUnderBlanket(chip))
            {
                return false;
            }

            if (IsShuffable_SpecialsOff(chip))
            {
                return true;
            }
            
            if (chip.TopModel is ChipModelPetard)
            {
                return true;
            }
            
            if (chip.TopModel is ChipModelCogWheel)
            {
                return true;
            }

            return false;
        }

        private static bool IsShuffable_SpecialsOff(Chip chip)
        {
            if (chip.States.Swaping.Exists())
            {
                return false;
            }

            // The exact type comparison means that subclasses of ChipModelColor are not shuffled.
            return chip.TopModel.GetType() == typeof(ChipModelColor) && !ChipIsUnderBlanket(chip);
        }

        private static bool ChipIsUnderBlanket(Chip chip)
        {
            return M3Core.Instance.BlanketManager.BlanketExists(chip.Pos);
        }


        public static bool DoReshuffle(System.Collections.Generic.List<Chip> chipsToShuffle)
        {
            int tryCount = RESHUFFLE_TRY_COUNT;

            // The position set is captured once, before any attempt, so every attempt reuses the
            // same cells even though chip positions change.
            var origSequence = chipsToShuffle.Select(c => c.Pos).ToList();
      
            for (int i = 0; i < tryCount; i++)
            {
                if (TryReshuffle(origSequence, chipsToShuffle))
                {
                    return true;
                }
            }

            // After a failure the board keeps the layout from the last attempt, because each
            // attempt writes chips into cells directly.
            return false;
        }

        private static bool TryReshuffle(
            System.Collections.Generic.List<IPoint> origSequence,
            System.Collections.Generic.List<Chip> chipsToShuffle)
        {
            // Shuffles the caller's list in place. After the loop, chip i of the shuffled list
            // sits in original cell i, so only the positions of the chosen chips are rearranged.
            RandomUtils.Shuffle(chipsToShuffle, M3Core.Instance.Random);
            
            for (int i = 0; i < origSequence.Count; i++)
            {
                IPoint origPoint = origSequence[i];
                Chip shuffleChip = chipsToShuffle[i];
                Cell cellToAssignChip = M3Core.Instance.Grid.GetCell(origPoint.X, origPoint.Y);

                shuffleChip.Pos = origPoint;
                cellToAssignChip.Chip = shuffleChip;
            }

            // Rejects a layout that would resolve on its own; the next check rejects one that
            // leaves the player stuck.
            if (M3Core.Instance.MatchManager.FindMatchedLines().Count > 0)
            {
                return false;
            }
            if (HintManager.GetAllPossibleMoves(oneIsEnough: true).Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
