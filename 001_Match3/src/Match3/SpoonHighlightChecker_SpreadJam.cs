/*
 * Never highlights: the task condition is always false, and the null filter list also makes
 * GetTargetCell return null.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_SpreadJam : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_SpreadJam(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override bool CanHighlightByTaskSpecificCondition()
        {
            return false;
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return null;
        }
    }
}
