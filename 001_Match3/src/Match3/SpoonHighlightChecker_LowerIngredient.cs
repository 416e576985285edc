/*
 * Picks a cell to highlight for a lowering-ingredient goal, trying four filters in order and
 * taking a random match from the first that finds one. The first targets a penguin already on an
 * exit that has a single level-one layer. The other three target the chip directly under a penguin
 * on an exit, through a wall of level at most one, that is either a lone level-one layer, made
 * only of one-hit model types, or a bee in level-one honey.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_LowerIngredient : SpoonHighlightCheckerBase
    {
        public SpoonHighlightChecker_LowerIngredient(LevelTaskProgressBase task) : base(task)
        {
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            var filters = new List<TargetSelector>();

            filters.Add(new TargetSelector(
                "isPenguin, isPenguinExit, isSingleMultiLevelModelLevelOneWithAdditionalModel",
                AggregateConditions(isPenguin, isPenguinExit, isSingleMultiLevelModelLevelOneWithAdditionalModel), Shuffle));

            filters.Add(new TargetSelector(
                "isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isSingleMultiLevelModelLevelOne",
                AggregateConditions(isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isSingleMultiLevelModelLevelOne),
                Shuffle));

            filters.Add(new TargetSelector(
                "isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isDestroyedAfterOneHit",
                AggregateConditions(isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isDestroyedAfterOneHit),
                Shuffle));

            filters.Add(new TargetSelector(
                "isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isBeeWithLevelOneHoney",
                AggregateConditions(isUnderPenguinWithoutWallOrWithLevelOneWall, isPenguinExit, isBeeWithLevelOneHoney),
                Shuffle));

            return filters;
        }


        /// <summary>
        /// A chip passes when every model it has is one of these types, or when it has no models.
        /// </summary>
        protected bool isDestroyedAfterOneHit(Chip chip)
        {
            return haveOnlyModels(chip, typeof(ChipModelColor),
                typeof(ChipModelArrow), typeof(ChipModelPetard), typeof(ChipModelBonusCross), typeof(ChipModelBonusBomb), typeof(ChipModelBonusBlast), typeof(ChipModelAddMoves));
        }
    }
}
