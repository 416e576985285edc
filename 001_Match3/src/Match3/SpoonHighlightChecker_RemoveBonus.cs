/*
 * Highlights a random chip that is a lone bonus of the kind the task asks for, reading that kind
 * from the task at construction.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_RemoveBonus : SpoonHighlightCheckerBase
    {
        private readonly BonusType _bonusType;

        public SpoonHighlightChecker_RemoveBonus(LevelTaskProgressBase task) : base(task)
        {
            // Needs a LevelTaskProgress_RemoveBonus, since any other task makes the cast null and
            // this line throws. The filters were already built in the base constructor, but they
            // read this field only when run.
            _bonusType = (task as LevelTaskProgress_RemoveBonus).BonusType;
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("haveOnlyDesiredBonusTypes", haveOnlyDesiredBonusTypes, Shuffle)
            };
        }

        private bool haveOnlyDesiredBonusTypes(Chip chip)
        {
            return chip.Models.Count == 1 && isDesiredBonus(chip);
        }

        private bool isDesiredBonus(Chip chip)
        {
            // ANY matches only blast, bomb and cross bonuses. An accumulated-bomb task never
            // matches, and any other kind needs an exact match.
            if (_bonusType == BonusType.ANY)
                return chip.Properties.BonusType == BonusType.BLAST ||
                       chip.Properties.BonusType == BonusType.BOMB ||
                       chip.Properties.BonusType == BonusType.CROSS;

            if (_bonusType == BonusType.ACCUMULATED_BOMB)
                return false;

            return chip.Properties.BonusType == _bonusType;
        }
    }
}
