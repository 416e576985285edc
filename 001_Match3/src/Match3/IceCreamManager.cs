/*
 * Counts how many ice creams still have to be generated for the arrow-removal task. The count is
 * the task amount minus the ice creams already on the grid, floored at zero, and it drops by one
 * with each generation.
 */
using Weldavo.Core;
using UnityEngine;

namespace Match3
{
    public class IceCreamManager
    {
        private int iceCreamsToGenerateTotal;

        public bool IsAllIceCreamsGenerated => iceCreamsToGenerateTotal <= 0;

        public IceCreamManager()
        {
        }

        public void OnTaskInit(LevelTaskProgress_RemoveArrow task)
        {
            int generateCount = task.Amount;
            generateCount -= M3Core.Instance.Grid.CountChipsByFunc(Common.ChipIsIceCream);
            iceCreamsToGenerateTotal = Mathf.Max(0, generateCount);
        }

        public void OnIceCreamGenerated()
        {
            iceCreamsToGenerateTotal = Mathf.Max(0, iceCreamsToGenerateTotal - 1);
        }
    }
}
