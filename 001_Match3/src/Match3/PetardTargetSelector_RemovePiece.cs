/*
 * Petard selector variant whose target table is a single isAny entry sorted by Shuffle.
 */
namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_RemovePiece : PetardTargetSelectorBase
    {
        public PetardTargetSelector_RemovePiece()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            // Only Shuffle orders the targets here, and the special-selector hook below stays
            // empty.
            return new List<TargetSelector>()
            {
                new TargetSelector("isAny", isAny, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
