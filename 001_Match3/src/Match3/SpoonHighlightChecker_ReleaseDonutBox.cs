/*
 * Highlights a random chip whose top model is a donut box; with a single filter, a board with no
 * donut box offers no cell.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_ReleaseDonutBox : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_ReleaseDonutBox(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            var filters = new List<TargetSelector>();

            filters.Add(new TargetSelector(
                "isDonutBox",
                AggregateConditions(isDonutBox), Shuffle));

            return filters;
        }
    }
}
