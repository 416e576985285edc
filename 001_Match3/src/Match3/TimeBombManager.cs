/*
 * Drives time bomb counters. Each move starts one decrement process for every bomb chip on the
 * grid, and bought extra ticks start one increment process per bomb. A bomb has exploded when its
 * timer is at zero or below. UpdateHasExploded stores that result for later reads.
 */
using System;
using Weldavo.Core;
using Weldavo.Match3;

namespace Match3
{
    public class TimeBombManager
    {
        public bool HasExplodedCached { get; private set; }
        
        public void OnMoveMade()
        {
            DecrementAllTimeBombCounters();
        }

        private void DecrementAllTimeBombCounters()
        {
            M3Core.Instance.Grid.ForeachExistingChip((Action<Chip>) ( chip =>
            {
                if (chip.Properties.IsTimeBomb)
                    M3Core.Instance.ProcessManager.StartLogicProcess(
                        new DecrementTimeBombTimer_LogicProcess(chip.Properties.ModelTimeBomb));
            }));
        }

        /// <summary>
        /// Every bomb on the grid gets the same count of extra ticks.
        /// </summary>
        public void OnBuyExtraBombTicks(int count)
        {
            M3Core.Instance.Grid.ForeachExistingChip((Action<Chip>) ( chip =>
            {
                if (chip.Properties.IsTimeBomb)
                    M3Core.Instance.ProcessManager.StartLogicProcess(
                        new IncremenTimeBombTimer_LogicProcess(chip.Properties.ModelTimeBomb, count));
            }));
        }

        public bool HasExploded()
        {
            return M3Core.Instance.Grid.HasAnyChipByFunc((Func<Chip, bool>) ( chip =>
                chip.Properties.IsTimeBomb && chip.Properties.ModelTimeBomb.Timer <= 0));
        }
        
        public void UpdateHasExploded()
        {
            // HasExplodedCached keeps this value until the next call, even if timers change in
            // between.
            HasExplodedCached = HasExploded();
        }
    }
}
