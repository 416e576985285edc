/*
 * Defines a petard selector whose target table contains only the isAny predicate, sorted by
 * Shuffle.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class PetardTargetSelector_RemoveSpiderweb : PetardTargetSelectorBase
    {
        public PetardTargetSelector_RemoveSpiderweb()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            // The list is built fresh on each call, and the base special-selector hook is left
            // empty too.
            return new List<TargetSelector>()
            {
                new TargetSelector("isAny", isAny, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
