namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_ReleaseGumJar : PetardTargetSelectorBase
    {
        public PetardTargetSelector_ReleaseGumJar()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isGumJar", isGumJar, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
