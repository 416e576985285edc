/*
 * Highlights a random chip that has exactly one model, where that model counts toward the task's
 * color.
 */
using System.Collections.Generic;

namespace Match3
{
    public sealed class SpoonHighlightChecker_RemoveColorPiece : SpoonHighlightCheckerBase
    {
        private readonly LevelTaskProgress_RemoveColorPiece task_color;

        public SpoonHighlightChecker_RemoveColorPiece(LevelTaskProgressBase task) : base(task)
        {
            // A task of another type leaves task_color null. That fails only later, when the
            // filter runs and reads Color.
            task_color = task as LevelTaskProgress_RemoveColorPiece;
        }

        protected override List<TargetSelector> GetFiltersForTask()
        {
            return new List<TargetSelector>()
            {
                new TargetSelector("isSimpleDesiredColorType", isSimpleDesiredColorType, Shuffle)
            };
        }

        private bool isSimpleDesiredColorType(Chip chip)
        {
            return chip.Models.Count == 1 && chip.TopModel.IsValidForLevelTask_RemoveColorPiece(task_color.Color);
        }
    }
}
