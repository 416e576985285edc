/*
 * Highlights a random chip carrying a gum jar, using one filter; when no gum jar is on the board,
 * no cell is offered.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_ReleaseGumJar : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_ReleaseGumJar(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isGumJar", isGumJar, Shuffle)
            };
        }
    }
}
