/*
 * Swaps the chips of two cells over 0.16 s and, for player swaps, decides whether the move stands.
 * The logic process swaps the chips in the grid model as soon as it enters and marks both as
 * swapping. On exit it queues a manual match check for both positions, clears the swapping state
 * and notifies the chips. After a player swap it counts the move if the accumulated bomb check
 * passes or a matched line covers either cell; otherwise it starts a SWAP_BACK swap of the same
 * cells, which plays the mismatch sound and raises the fall flag. The visual process slides both
 * GameObjects between the cells with a raised sorting order.
 */
using Weldavo.Core.Extensions;

using UnityEngine;
using UnityEngine.Rendering;

namespace Match3
{
    public class SwapChip_LogicProcess : LogicProcessBase
    {
        private readonly Cell _cell1;
        private readonly Cell _cell2;
        private readonly SwapReason swapReason;
        
        public SwapChip_LogicProcess(Cell cell1, Cell cell2, SwapReason swapReason)
        {
            _cell1 = cell1;
            _cell2 = cell2;
            this.swapReason = swapReason;
            SetTimer(0.16f);
        }

        /// <summary>
        /// Both cells must exist and hold a chip, or the process does not run.
        /// </summary>
        public override bool CheckPreconditions()
        {
            if (_cell1 == null || _cell1.Chip == null)
                return false;
            if (_cell2 == null || _cell2.Chip == null)
                return false;
            return true;
        }

        protected override void DoOnEnter()
        {
            Match3Utils.SwapChips(_cell1, _cell2);

            _cell1.Chip.States.Swaping.Add();
            _cell2.Chip.States.Swaping.Add();
            
            // The input manager's swapping flag is set only for player swaps, and it is cleared
            // again at the very end of DoOnExit.
            if (swapReason == SwapReason.PLAYER)
                M3Core.Instance.InputManager.SetIsSwapping(true);

            if (swapReason == SwapReason.SWAP_BACK)
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.mismatch);
        }

        protected override void DoOnExit()
        {
            // The match check is queued for every swap reason, including swap-backs.
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_Manual(_cell1.Pos, _cell2.Pos));

            // Player swaps notify the chips of their new position before clearing the swapping
            // state. Other swaps clear it first and then ask the fall manager to run.
            if (swapReason == SwapReason.PLAYER)
            {
                _cell1.Chip.OnChangedPosition();
                _cell2.Chip.OnChangedPosition();
                
                _cell1.Chip.States.Swaping.Remove();
                _cell2.Chip.States.Swaping.Remove();
            }
            else
            {
                // если перемещаем чип 
                // он в старой клетке заблокирует падение чипа
                _cell1.Chip.States.Swaping.Remove();
                _cell2.Chip.States.Swaping.Remove();
                
                _cell1.Chip.OnChangedPosition();
                _cell2.Chip.OnChangedPosition();
                
                M3Core.Instance.FallManager.FallFlag = true;
            }
            
            if (swapReason == SwapReason.PLAYER)
                SwapBackIfNeed();

            if (swapReason == SwapReason.PLAYER)
                M3Core.Instance.InputManager.SetIsSwapping(false);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SwapChip_VisualProcess(_cell1.Chip, _cell2.Chip, swapReason, 
                ProcessTimer.Duration);
        }

        /// <summary>
        /// Only player swaps reach this method, so a SWAP_BACK swap never starts another one and a
        /// pair is swapped back at most once.
        /// </summary>
        private void SwapBackIfNeed()
        {
            // special case for accumulated bombs
            if (AccumulatedBombSwapChecker.Check(_cell1, _cell2))
            {
                M3Core.Instance.OnMoveMade();
                return;
            }
            
            // 1. нужно проверить, что клетки содержат чипы
            // 2. нужно проверить, что чипы дают мэтчинг
            // если нет, то делаем рекурсивно swap назад
            var matchedLines = M3Core.Instance.MatchManager.FindMatchedLines();
            // A match counts only if some matched line contains one of the two swapped positions,
            // and a null result counts as no match. On a match the move is reported and the dough
            // check starts with 0.5.
            var match = matchedLines != null && matchedLines.Any(l => l.ContainsPoint(_cell1.Pos.X, _cell1.Pos.Y) ||
                                                                       l.ContainsPoint(_cell2.Pos.X, _cell2.Pos.Y));
            if (match)
            {
                M3Core.Instance.OnMoveMade();
                M3Core.Instance.OnGridStableManagers.DoughManager.StartCheck(0.5f);
            }
            else
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new SwapChip_LogicProcess(_cell1, _cell2, SwapReason.SWAP_BACK));
            }
        }
    }

    public class SwapChip_VisualProcess : VisualProcessBase
    {
        private readonly Chip chip1;
        private readonly Vector3 chip1_startPos;
        private readonly Vector3 chip1_endPos;
        
        private readonly Chip chip2;
        private readonly Vector3 chip2_startPos;
        private readonly Vector3 chip2_endPos;
        
        private readonly SwapReason swapReason;
        
        private SortingGroup chip1SortingGroup;
        private SortingGroup chip2SortingGroup;

        private ReusableFxTimed fx;
        
        public SwapChip_VisualProcess(Chip chip1, Chip chip2, SwapReason swapReason, int duration) : base(duration)
        {
            this.chip1 = chip1;
            this.chip2 = chip2;
            // Each chip starts at the other chip's grid position and ends at its own, so the slide
            // runs from the previous layout to the Pos values the chips hold when this process is
            // built.
            chip1_startPos = Match3Utils.GridToWorld(chip2.Pos.X, chip2.Pos.Y, 0);
            chip2_startPos = Match3Utils.GridToWorld(chip1.Pos.X, chip1.Pos.Y, 0);
            chip1_endPos = chip2_startPos;
            chip2_endPos = chip1_startPos;
            // Gives chip2 sorting order 11, above chip1's 10, so the overlapping chips draw in a
            // fixed order; OnUpdate calls this again in case a group is gone.
            CheckSortingGroups();

            this.swapReason = swapReason;

            if (swapReason == SwapReason.PLAYER)
            {
                fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Chip_Swipe")
                    .GetComponent<ReusableFxTimed>();
                // The swipe effect is parented to chip1 at local zero so it travels with that
                // chip, and it is detached in OnExit.
                fx.transform.SetParent(chip1.GameObject.transform);
                fx.transform.localPosition = Vector3.zero;
                fx.Play(1);
            }
        }

        protected override void DoOnEnter()
        {
            chip1.GameObject.transform.position = chip1_startPos;
            chip2.GameObject.transform.position = chip2_startPos;
        }

        private void CheckSortingGroups()
        {
            if (chip1SortingGroup == null)
            {
                chip1SortingGroup = chip1.GameObject.GetOrAddComponent<SortingGroup>();
                chip1SortingGroup.sortingOrder = 10;
            }
            if (chip2SortingGroup == null)
            {
                chip2SortingGroup = chip2.GameObject.GetOrAddComponent<SortingGroup>();
                chip2SortingGroup.sortingOrder = 11;
            }
        }

        public override void OnUpdate()
        {
            CheckSortingGroups();
            chip1.GameObject.transform.position = Vector3.Lerp(chip1_startPos, chip1_endPos, Progress);
            chip2.GameObject.transform.position = Vector3.Lerp(chip2_startPos, chip2_endPos, Progress);
        }

        public override void OnExit()
        {
            // The chips snap to their end positions, and the sorting groups are removed
            // immediately rather than at the end of the frame.
            chip1.GameObject.transform.position = chip1_endPos;
            chip2.GameObject.transform.position = chip2_endPos;
            if (chip1SortingGroup != null)
                Object.DestroyImmediate(chip1SortingGroup);
            if (chip2SortingGroup != null)
                Object.DestroyImmediate(chip2SortingGroup);

            if (fx != null)
                fx.transform.SetParent(null);
        }
    }
}
