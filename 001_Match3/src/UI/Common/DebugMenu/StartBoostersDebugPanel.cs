/*
 * Debug actions for the start boosters BombAndCross, Rainbow and RainbowAndBlast. InfiniteBoosters
 * runs an ApplyRewardsCommand for each of them that grants it as an infinite item. RefillBoosters
 * and ConsumeBoosters read each booster's template from the current FSM state. They then shift the
 * stored item count by a delta, either to the template's start amount or to zero, and save after
 * each booster.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;

namespace UI.Common.DebugMenu
{
    class StartBoostersDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void InfiniteBoosters()
        {
            InfiniteBooster(StartBoosterType.BombAndCross);
            InfiniteBooster(StartBoosterType.Rainbow);
            InfiniteBooster(StartBoosterType.RainbowAndBlast);
        }
        
        public void InfiniteBooster(StartBoosterType booster)
        {
            // Each call runs its own command holding a single InfiniteItem reward with Count 60,
            // passing 0 and "admin" as the remaining arguments.
            GameSession.CommandProcessor.Execute(new ApplyRewardsCommand(new List<Reward>()
            {
                new Reward()
                {
                    Item = ToItemType(booster),
                    Type = RewardType.InfiniteItem,
                    Count = 60
                }
            }, 0, "admin"));
        }

        /// <summary>
        /// Maps a booster to its item type. None maps to ItemType.None, and any value outside the
        /// four listed throws ArgumentOutOfRangeException. The default label sitting before the
        /// None case does not change matching, since C# case order has no effect.
        /// </summary>
        private ItemType ToItemType(StartBoosterType startBoosterType)
        {
            switch (startBoosterType)
            {
                case StartBoosterType.BombAndCross:
                    return ItemType.bombAndCross;
                
                case StartBoosterType.Rainbow:
                    return ItemType.rainbow;
                
                case StartBoosterType.RainbowAndBlast:
                    return ItemType.rainbowAndBlast;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(startBoosterType), startBoosterType, null);
                
                case StartBoosterType.None: return ItemType.None;
            }
        }

        [UIAction]
        public void RefillBoosters()
        {
            RefillBooster(StartBoosterType.BombAndCross);
            RefillBooster(StartBoosterType.Rainbow);
            RefillBooster(StartBoosterType.RainbowAndBlast);
        }

        [UIAction]
        public void ConsumeBoosters()
        {
            ConsumeBooster(StartBoosterType.BombAndCross);
            ConsumeBooster(StartBoosterType.Rainbow);
            ConsumeBooster(StartBoosterType.RainbowAndBlast);
        }

        private void RefillBooster(StartBoosterType booster)
        {
            var template = GameSession.FSM.State.GetStartBoosterTemplate(booster);
            var currentCount = GameSession.PlayerProgress.Items.GetItemCount(template.ItemId);

            // The delta is the gap to StartAmount: with StartAmount 3 and 5 in stock it is -2, and
            // with 1 in stock it is +2.
            var delta = template.StartAmount - currentCount;

            this.GameSession.PlayerProgress.Items.SetDelta(template.ItemId, delta, 0, "admin");
            this.GameSession.PlayerProgress.SavePlayerProgress();
        }
        
        private void ConsumeBooster(StartBoosterType booster)
        {
            var template = GameSession.FSM.State.GetStartBoosterTemplate(booster);
            var currentCount = GameSession.PlayerProgress.Items.GetItemCount(template.ItemId);

            // Negating the current count gives the change that takes the stock to zero; for
            // example, 4 in stock gives -4.
            var delta = -currentCount;

            this.GameSession.PlayerProgress.Items.SetDelta(template.ItemId, delta, 0, "admin");
            this.GameSession.PlayerProgress.SavePlayerProgress();
        }
    }
}
