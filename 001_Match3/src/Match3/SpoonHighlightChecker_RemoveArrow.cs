/*
 * Highlights a random chip made only of arrow models, so an arrow that carries any other layer is
 * never picked.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_RemoveArrow : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_RemoveArrow(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isSimpleArrow", isSimpleArrow, Shuffle)
            };
        }

        private bool isSimpleArrow(Chip chip)
        {
            // Types are matched exactly, so a subclass of ChipModelArrow does not count.
            return haveOnlyModels(chip, typeof(ChipModelArrow));
        }
    }
}
