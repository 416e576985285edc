namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_ReleaseDonutBox : PetardTargetSelectorBase
    {
        public PetardTargetSelector_ReleaseDonutBox()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isDonutBox", isDonutBox, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
