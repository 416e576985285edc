/*
 * Rearranges the board's chips, or ends the game with a no-moves defeat when that cannot be done.
 * On enter it blocks input, hides the hint, collects the chips to shuffle, stores each chip's
 * current position, raises the sorting order of all their sprites by 100, and then asks the helper
 * to rearrange them. On success it runs for the configured reshuffle duration with a visual
 * process that flies the chips. On exit it re-enables input and shows the hint again. If there are
 * no chips, or the helper fails, the timer is set to zero and the defeat is scheduled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Utils.Constants;

namespace Match3
{
    public class Reshuffle_LogicProcess : LogicProcessBase
    {
        private bool _reshuffleCanBeDone;
        /// <summary>
        /// Filled before DoReshuffle: each key is a chip's position at that moment and each value
        /// is the chip. The visual then pairs these old keys with the chip's Pos after the shuffle.
        /// </summary>
        private Dictionary<IPoint, Chip> _originalPositions;
        private Dictionary<SpriteRenderer, int> _originalSortingOrders;

        // override methods
        protected override void DoOnEnter()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DisableInput_LogicProcess());

            M3Core.Instance.HintManager.HideHint();

            var chipsToShuffle = ReshuffleHelper.GetChipsToShuffle();

            if (chipsToShuffle.Count == 0)
            {
                StopReshuffleAndLoseGame();
                return;
            }

            _originalPositions = chipsToShuffle.ToDictionary(c => c.Pos, c => c);
            _originalSortingOrders = new Dictionary<SpriteRenderer, int>();
            foreach (var chip in chipsToShuffle)
            {
                if (chip.GameObject != null)
                {
                    var renderers = chip.GameObject.GetComponentsInChildren<SpriteRenderer>(true);
                    foreach (var renderer in renderers)
                    {
                        _originalSortingOrders.Add(renderer, renderer.sortingOrder);
                        // Raising the order by 100 lets the shuffled chips draw above lower-order
                        // sprites while they fly. The saved values are put back by the visual
                        // process on exit.
                        renderer.sortingOrder += 100;
                    }
                }
            }

            var reshuffleDone = ReshuffleHelper.DoReshuffle(chipsToShuffle);

            if (!reshuffleDone)
            {
                StopReshuffleAndLoseGame();
                return;
            }

            // Only the success path sets this flag, so CreateVisualProcess returns null after
            // either failure.
            SetTimer(ReshuffleDuration);
            _reshuffleCanBeDone = true;

            M3Core.Instance.GameSounds.PlayShuffleSound();
        }

        protected override void DoOnExit()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new EnableInput_LogicProcess());

            M3Core.Instance.HintManager.ShowHint();
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            if (_reshuffleCanBeDone)
                return new Reshuffle_VisualProcess(_originalPositions, _originalSortingOrders, ProcessTimer.Duration);
            else
                return null;
        }

        // private methods
        private void StopReshuffleAndLoseGame()
        {
            // A zero timer ends this process at once. The delayed processes then block input and
            // UI events 0.1 later, and 2 later they unblock both and report a defeat with the
            // reason no available moves.
            _reshuffleCanBeDone = false;
            SetTimer(0f);
            var gameOverAnimTime = 2;

            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new DisableInput_LogicProcess(), .1f);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new CustomImmediate_LogicProcess(() => EventSystemController.IncreaseBlockerCount()), .1f);

            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new EnableInput_LogicProcess(), gameOverAnimTime);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new CustomImmediate_LogicProcess(() => EventSystemController.DecreaseBlockerCount()), gameOverAnimTime);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new CustomImmediate_LogicProcess(() => M3Core.Instance.OnPreDefeat(DefeatReason.NO_AVAILABLE_MOVES)), gameOverAnimTime);
        }
    }
}
