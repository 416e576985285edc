namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_ReleaseIngredient : PetardTargetSelectorBase
    {
        public PetardTargetSelector_ReleaseIngredient()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isBee", isBee, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
