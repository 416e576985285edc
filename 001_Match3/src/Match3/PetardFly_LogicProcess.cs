/*
 * Sends a petard from its chip's cell to a target cell picked by the core's target selector, then
 * hits that cell when the flight ends. On enter it records whether jam lies under the start cell,
 * freezes the target chip, locks the target cell and sets a timer whose length comes from a
 * distance curve. On exit it lifts the freeze and the lock, raises the fall flag and starts a
 * HitCell process carrying a PetardFly hit group. The visual process gets the same two cells, the
 * color, the jam flag and the timer duration.
 */
using Weldavo.Utils;
using UnityEngine;
using Utils;
using static Weldavo.Core.Extensions.LinqExtensions;

namespace Match3
{
    public class PetardFly_LogicProcess : LogicProcessBase
    {
        private readonly Cell _startCell;
        private readonly ChipColor _color;
        private readonly bool _canSelectPetard;

        private HitAddons _addons;
        private Cell _targetCell;

        // constructors
        public PetardFly_LogicProcess(ChipModelPetard petard)
        {
            // The start cell is looked up once, from the root chip's position at construction
            // time.
            _startCell = M3Core.Instance.Grid.GetCell(petard.rootChip.Pos.X, petard.rootChip.Pos.Y);
            _color = petard.Color;
            // A petard that was destroyed by another petard may not choose a petard as its target.
            // The same flag goes both to the selector lookup and to its query.
            _canSelectPetard = !petard.isDestroyedByPetard;
        }

        // override methods
        protected override void DoOnEnter()
        {
            // Jam is read at launch, so the hit carries the jam addon if the start cell had jam
            // when the petard left it.
            _addons = GetHitAddons(_startCell);
            _targetCell = M3Core.Instance.GetPetardTargetSelector(_startCell.Pos, _canSelectPetard).GetPetardTarget(_startCell.Pos, _canSelectPetard);

            if (_targetCell.Chip != null)
                _targetCell.Chip.States.Freezed.Add();

            _targetCell.AddState(CellState.LOCK_FROM_FALL_FROM_ME); //Защищаем ячейку от заполнения новым чипом, пока там петарда, иначе она будет двигаться вместе с чипом

            // Flight time depends on grid distance: the curve is evaluated at the distance between
            // the start and target cells.
            var _distance = IPoint.Distance(_startCell.Pos, _targetCell.Pos);
            var duration = Constants.Instance.PetardDurationByDistance.Evaluate(_distance);

            SetTimer(duration);
        }

        protected override void DoOnExit()
        {
            if (_targetCell.Chip != null)
                _targetCell.Chip.States.Freezed.Remove();

            _targetCell.RemoveState(CellState.LOCK_FROM_FALL_FROM_ME);

            // The fall flag is raised only after the lock is removed, so the fall pass can act on
            // the target cell again.
            M3Core.Instance.FallManager.FallFlag = true;

            // The group is built at the target position and filled through the tournament manager
            // before the hit starts, so the hit process receives the completed group.
            var groupInfo = new HitGroupInfo(HitReasonType.PetardFly, _targetCell.Pos);
            M3Core.Instance.TournamentManager.AddCellToGroup(_targetCell, ref groupInfo);
            M3Core.Instance.ProcessManager.StartLogicProcess(new HitCell_LogicProcess(_targetCell, new HitReasonPetardFly(_addons), groupInfo));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            var isJam = _addons.IsSet(HitAddons.Jam);
            return new PetardFly_VisualProcess(_startCell, _targetCell, _color, isJam, ProcessTimer.Duration);
        }

        // private methods
        private HitAddons GetHitAddons(Cell cell)
        {
            var addons = HitAddons.None;

            if (M3Core.Instance.JamManager.JamExists(cell.Pos))
                addons.Set(HitAddons.Jam);

            return addons;
        }
    }
}
