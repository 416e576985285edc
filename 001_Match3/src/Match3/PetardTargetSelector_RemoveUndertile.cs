namespace Match3
{
    using System.Collections.Generic;

    public sealed class PetardTargetSelector_RemoveUndertile : PetardTargetSelectorBase
    {
        public PetardTargetSelector_RemoveUndertile()
        {
            Initialize();
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("hasTileAboveUndertile", hasTileAboveUndertile, Shuffle)
            };
        }

        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
