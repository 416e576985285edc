/*
 * Highlights a random bee whose only models are the bee and honey, with a level-one honey among
 * them. When no such bee exists, no cell is offered.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_ReleaseIngredient : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_ReleaseIngredient(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            var filters = new List<TargetSelector>();
            filters.Add(new TargetSelector(
                "isBeeWithLevelOneHoney",
                AggregateConditions(isBeeWithLevelOneHoney), Shuffle));
            return filters;
        }
    }
}
