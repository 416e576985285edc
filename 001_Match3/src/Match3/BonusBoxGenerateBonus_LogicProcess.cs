/*
 * Turns a random eligible chip on the grid into a bonus chip of the requested type, keeping the
 * chip's colour. On entry the process picks the chip. If there is none, the timer is set to zero
 * and no visual is made. Otherwise it locks the chip's cell, protects the old chip from hits and
 * freezes it, and builds the new bonus chip. It then runs a one-second timer. On exit it lifts the
 * lock and the old chip's states, puts the new chip into the cell, and raises the fall flag.
 * Meanwhile the visual flies a type-specific icon from the source cell to the target, scaling it
 * by a curve. Then it swaps the old chip's visual for the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Match3{

public class BonusBoxGenerateBonus_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _startPos;
        private readonly BonusType _bonusType;

        /// <summary>
        /// The three fields below are set in DoOnEnter and stay null when no eligible chip exists.
        /// _targetCell being null is the signal that the process had nothing to do.
        /// </summary>
        private Cell _targetCell;
        private Chip _oldChip;
        private Chip _newChip;
        
        public BonusBoxGenerateBonus_LogicProcess(IPoint startPos, BonusType bonusType)
        {
            _startPos = startPos;
            _bonusType = bonusType;
        }

        protected override void DoOnEnter()
        {
            _oldChip = GetChipToGenerateBonus();
            if (_oldChip == null)
            {
                // A zero timer ends the process at once, and the null _targetCell makes both
                // DoOnExit and CreateVisualProcess do nothing.
                SetTimer(0);
                return;
            }
            
            _targetCell = M3Core.Instance.Grid.GetCell(_oldChip.Pos.X, _oldChip.Pos.Y);
            // Added here and removed in DoOnExit, so the cell state covers exactly the one-second
            // swap.
            _targetCell.AddState(CellState.LOCK_FROM_FALL_FROM_ME);

            // Both state counters are incremented now and decremented on exit, keeping each Add
            // matched by one Remove.
            _oldChip.States.ProtectedFromHit.Add();
            _oldChip.States.Freezed.Add();

            // The new chip is built now but placed into the cell only on exit. The visual needs
            // both the old and the new chip when it is created.
            _newChip = CreateNewChip(_oldChip.Pos);

            SetTimer(1);
        }

        protected override void DoOnExit()
        {
            if (_targetCell == null)
            {
                return;
            }
            
            _targetCell.RemoveState(CellState.LOCK_FROM_FALL_FROM_ME);
            _oldChip.States.ProtectedFromHit.Remove();
            _oldChip.States.Freezed.Remove();
            // Replacing the cell's chip takes the old chip out of the grid's logic. Its GameObject
            // is destroyed by the visual's exit.
            _targetCell.Chip = _newChip;

            M3Core.Instance.FallManager.FallFlag = true;
        }

        Chip CreateNewChip(IPoint pos)
        {
            // The bonus keeps the old chip's colour, read from its matching value.
            var color = ((ChipColor) _oldChip.GetMatchingValue());
            switch (_bonusType)
            {
                case BonusType.BLAST:
                    return LogicFactory.CreateBonusBlast(pos, color);
                case BonusType.CROSS:
                    return LogicFactory.CreateBonusCross(pos, color);
                case BonusType.LIGHTNING:
                    return LogicFactory.CreateBonuLightning(pos, color);
                case BonusType.BOMB:
                    return LogicFactory.CreateBonusBomb(pos, color);
            }

            // Any bonus type not listed above, including NONE, ends up here and throws.
            throw new Exception("Unknow bonus type: " + _bonusType);
        }

        private Chip GetChipToGenerateBonus()
        {
            // Only chips that pass IsValidForAddingBonusByBonusBox are candidates.
            var filteredChips = M3Core.Instance.Grid.GetChipsByFunc(chip => chip.IsValidForAddingBonusByBonusBox());
            if (filteredChips.Count == 0)
            {
                return null;
            }

            if (filteredChips.Count > 1)
            {
                // Shuffling with the game's own random source means the chosen chip follows
                // M3Core.Instance.Random. The first element after the shuffle is taken, and with a
                // single candidate that chip is used directly.
                RandomUtils.Shuffle(filteredChips, M3Core.Instance.Random);
            }

            return filteredChips[0];
        }


        protected override VisualProcessBase CreateVisualProcess()
        {
            if (_targetCell == null)
            {
                return null;
            }
            return new BonusBoxGenerateBonus_VisualProcess(_oldChip, _newChip, _startPos, _bonusType, ProcessTimer.Duration);
        }
    }

public class BonusBoxGenerateBonus_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _startPos;
        private readonly Vector3 _endPos;
        private readonly Chip _oldChip;
        private readonly Chip _newChip;
        private readonly BonusType _bonusType;

        private GameObject _icon;

        public BonusBoxGenerateBonus_VisualProcess(Chip oldChip, Chip newChip, IPoint startPos, BonusType bonusType, int duration) : base(duration)
        {
            _bonusType = bonusType;
            // Both ends are converted at depth -5, so the flying icon moves in one plane.
            _startPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, -5f);
            _endPos = Match3Utils.GridToWorld(oldChip.Pos.X, oldChip.Pos.Y, -5f);
            _oldChip = oldChip;
            _newChip = newChip;
        }

        protected override void DoOnEnter()
        {
            // A type suffix is added to this base name. A type not covered by the switch leaves
            // the bare base name.
            var iconName = "Prefabs/Match3Fx/Fly/PREF_Fly_BonusBoxGenerate_";
            
            switch (_bonusType)
            {
                case BonusType.BLAST:
                    iconName += "Blast";
                    break;
                case BonusType.CROSS:
                    iconName += "Cross";
                    break;
                case BonusType.LIGHTNING:
                    iconName += "Lightning";
                    break;
                case BonusType.BOMB:
                    iconName += "Bomb";
                    break;
            }
            
            _icon = M3Core.Instance.ResourceManager.GetInstanceFromCache(iconName);
        }

        public override void OnUpdate()
        {
            _icon.transform.position = Vector3.Lerp(_startPos, _endPos, Progress);
            // The scale comes from a constant curve over progress, while the position moves
            // linearly from source to target.
            _icon.transform.localScale = Constants.Instance.BonusBoxGenerateBonusScale.Evaluate(Progress) * Vector3.one;
        }

        public override void OnExit()
        {
            // The old visual is destroyed only here, so it stays on screen until the icon arrives.
            MonoBehaviour.Destroy(_oldChip.GameObject);
            VisualFactory.CreateVisualChip(_newChip, false);
            // The icon is given back to the resource cache rather than destroyed, and it must
            // carry a ReusableObject component.
            _icon.GetComponent<ReusableObject>().ReturnToCache();
        }
    }

}
