/*
 * Highlights a random chip that stands on both a tile and an undertile and whose models are all of
 * the listed simple types. It does so only when the task has exactly one destroy left.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_RemoveUndertile : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_RemoveUndertile(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override bool CanHighlightByTaskSpecificCondition()
        {
            // Adds this to the base Amount check, so both must equal 1. A task of another type
            // gives null here and the call throws.
            return (task as LevelTaskProgress_RemoveUndertile).CalculateDestroyLeft() == 1;
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            var filters = new List<TargetSelector>();

            filters.Add(new TargetSelector(
                "hasTileAboveUndertile, haveOnlySimpleDestroyableModels",
                AggregateConditions(hasTileAboveUndertile, canHitTileAfterDestroy), Shuffle));

            return filters;
        }

        protected bool canHitTileAfterDestroy(Chip chip)
        {
            return haveOnlyModels(chip, typeof(ChipModelColor),
                typeof(ChipModelArrow), typeof(ChipModelPetard), typeof(ChipModelBonusCross), typeof(ChipModelBonusBomb),
                typeof(ChipModelBonusBlast));
        }
    }
}
