namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_RemoveArrow : PetardTargetSelectorBase
    {
        public PetardTargetSelector_RemoveArrow()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isArrow", isArrow, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
