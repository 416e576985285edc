/*
 * Moves a tornado from its cell to a randomly chosen other chip and affects what is there. The
 * logic process picks the target in CheckPreconditions. On enter it sets a timer from the
 * distance, moves the tornado's position, destroys the top model of the chip at the start cell,
 * and freezes and protects the target chip. On exit it releases the target, hits or silently
 * destroys it depending on its top model, and places the tornado as a new chip in an empty cell or
 * as a model on top of the remaining chip. The visual process slides the tornado object between
 * the two cells with a scale curve.
 */
using System.Collections.Generic;
using Utils;

using UnityEngine;

namespace Match3
{
    public class TornadoMove_LogicProcess : LogicProcessBase
    {
        private readonly Tornado _tornado;
        private readonly IPoint _startPos;
        
        private Cell _targetCell;

        public TornadoMove_LogicProcess(Tornado tornado)
        {
            _tornado = tornado;
            _startPos = tornado.Pos;
        }

        public override bool CheckPreconditions()
        {
            // The target is chosen here, once. A destroyed tornado or no eligible chip keeps the
            // process from running, and DoOnEnter and CreateVisualProcess rely on the _targetCell
            // set here.
            if (_tornado.IsDestroyed)
                return false;
            _targetCell = GetTornadoTargetPos();
            if (_targetCell == null)
                return false;
            return true;
        }

        protected override void DoOnEnter()
        {
            var dist = IPoint.Distance(_tornado.Pos, _targetCell.Pos);

            // Duration comes from a configured curve over grid distance, so the timer is only
            // known after the target is picked.
            var duration = Utils.Constants.Instance.TornadoDurationByDistance.Evaluate(dist);
            SetTimer(duration);

            _tornado.SetNewPosition(_targetCell.Pos);

            // destroy model
            var startCell = M3Core.Instance.Grid.GetCell(_startPos.X, _startPos.Y);
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(startCell.Chip.TopModel, null));
                
            _targetCell.Chip.States.Freezed.Add();
            _targetCell.Chip.States.ProtectedFromHit.Add();
        }

        protected override void DoOnExit()
        {
            _targetCell.Chip.States.Freezed.Remove();
            _targetCell.Chip.States.ProtectedFromHit.Remove();

            // The target chip's top model picks the effect: HIT starts a cell hit with a
            // tornado-move reason, SILENT_DESTROY destroys the chip, and any other value leaves it
            // alone.
            var affect = _targetCell.Chip.TopModel.GetTornadoAffectType();
            if (affect == TornadoAffectType.HIT)
                M3Core.Instance.ProcessManager.StartLogicProcess(new HitCell_LogicProcess(_targetCell, new HitReasonTornadoMove()));
            else if (affect == TornadoAffectType.SILENT_DESTROY)
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(_targetCell));

            Chip tornadoChip;
            // If the cell has no chip at this point, a tornado chip is created and added;
            // otherwise a tornado model is added on top of the existing chip.
            if (_targetCell.Chip == null)
            {
                tornadoChip = LogicFactory.CreateChipTornadoInCell(_targetCell);
                M3Core.Instance.ProcessManager.StartLogicProcess(new AddChipToCell_LogicProcess(_targetCell, tornadoChip));
            }
            else
            {
                var tornadoModel = LogicFactory.CreateTornadoModel(_targetCell.Chip);
                M3Core.Instance.ProcessManager.StartLogicProcess(new AddModelOnTop_LogicProcess(_targetCell.Chip, tornadoModel));
            }
        }

        private Cell GetTornadoTargetPos()
        {
            // Candidates are chips that accept a tornado and are not at the start position;
            // shuffling with the core's Random and taking the first gives a random pick.
            var chips = M3Core.Instance.Grid.GetChipsByFunc(chip => chip.IsValidForMoveTornadoOnMe() && chip.Pos != _startPos);
            if (chips.Count == 0)
                return null;
            
            chips.Shuffle(M3Core.Instance.Random);
            var chip = chips[0];
            return M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new TornadoMove_VisualProcess(_tornado, _startPos, _targetCell.Pos, this.ProcessTimer.Duration);
        }
    }

    public class TornadoMove_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;

        private Vector3 _startPos;
        private Vector3 _endPos;

        public TornadoMove_VisualProcess(Tornado tornado, IPoint start, IPoint target, int duration) : base(duration)
        {
            _go = tornado.GameObject;
            // Both end points use depth -3.
            _startPos = Match3Utils.GridToWorld(start.X, start.Y, -3);
            _endPos = Match3Utils.GridToWorld(target.X, target.Y, -3);
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            _go.transform.position = Vector3.Lerp(_startPos, _endPos, Progress);
            _go.transform.localScale = Vector3.one * Utils.Constants.Instance.TornadoScaleWhileMoveCurve.Evaluate(Progress);
        }

        public override void OnExit()
        {
        }
    }
}
