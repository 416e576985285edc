/*
 * Chooses petard targets for a remove-bonus task from an ordered list of filters. A desired bonus
 * chip that also has a blocker comes first, then any desired bonus chip, then the shared standard
 * selectors. The special-target selectors look for a desired bonus under a static blocker, then on
 * licorice, then under any blocker. Each filter is given Shuffle.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Match3;

namespace Match3
{
    public sealed class PetardTargetSelector_RemoveBonus: PetardTargetSelectorBase
    {
        private readonly BonusType _bonusType;

        public PetardTargetSelector_RemoveBonus(BonusType bonusType)
        {
            this._bonusType = bonusType;
            Initialize();
        }
        
        protected override List<TargetSelector> GetFiltersForTask()
        {
            List<TargetSelector> filters = new List<TargetSelector>();
            // The label string names the conditions that the selector combines.
            filters.Add(new TargetSelector("isDesiredBonus, hasAnyBlocker", AggregateConditions(isDesiredBonus, hasAnyBlocker), Shuffle));
            filters.Add(new TargetSelector("isDesiredBonus", isDesiredBonus, Shuffle));
            filters.AddRange(standartSelectors);
            return filters;
        }
        
        private bool isDesiredBonus(Chip chip)
        {
            // NONE means BLAST, BOMB or CROSS all count; any other value must match the chip's
            // bonus type exactly.
            if (_bonusType == BonusType.NONE)
                return chip.Properties.BonusType == BonusType.BLAST
                    || chip.Properties.BonusType == BonusType.BOMB
                    || chip.Properties.BonusType == BonusType.CROSS;
            return chip.Properties.BonusType == _bonusType;
        }

        protected override void InitSpecialTargetSelectorsForTask()
        {
            specialTargetsSelectors.Add(new TargetSelector("isSpecialTarget, hasAnyStaticBlocker, isDesiredBonus", AggregateConditions(isSpecialTarget, hasAnyStaticBlocker, isDesiredBonus), Shuffle));
            specialTargetsSelectors.Add(new TargetSelector("isSpecialTarget, isLicorice, isDesiredBonus", AggregateConditions(isSpecialTarget, isLicorice, isDesiredBonus), Shuffle));
            specialTargetsSelectors.Add(new TargetSelector("isSpecialTarget, hasAnyBlocker, isDesiredBonus", AggregateConditions(isSpecialTarget, hasAnyBlocker, isDesiredBonus), Shuffle));
        }
    }
}
