/*
 * Fires a lightning beam from one grid point to a target cell over half a second. On entry the
 * logic process turns its reason into a hit reason carrying the addons and schedules a HitCell
 * process on the target with a 0.06 delay, so the hit lands shortly after the beam starts. The
 * visual process draws a cached beam effect between the two points at depth -2 and stops it on
 * exit.
 */
using UnityEngine;

namespace Match3
{
    public class LightningBeam_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _startPoint;
        private readonly Cell _targetCell;
        private readonly HitAddons _addons;
        private readonly LightningReason _reason;

        public LightningBeam_LogicProcess(IPoint startPoint, Cell targetCell, HitAddons addons, LightningReason reason)
        {
            _startPoint = startPoint;
            _targetCell = targetCell;
            _addons = addons;
            _reason = reason;

            SetTimer(0.5f);
        }

        protected override void DoOnEnter()
        {
            var hitReason = GetHitReason();
            var process = new HitCell_LogicProcess(_targetCell, hitReason, null);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(process, 0.06f);
        }

        /// <summary>
        /// BONUS_LIGHTNING maps to a lightning hit and CHARGING_MECHANISM to a charging-mechanism
        /// hit; any other reason throws, which stops DoOnEnter before the hit is scheduled.
        /// </summary>
        private HitReasonBase GetHitReason()
        {
            if (_reason == LightningReason.BONUS_LIGHTNING)
            {
                return new HitReasonLightning(_addons);
            }

            if (_reason == LightningReason.CHARGING_MECHANISM)
            {
                return new HitReasonChargingMechanismActivated(_addons);
            }

            throw new System.Exception("Uknown lightning reason: " + _reason);
        }


        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new LightningBeam_VisualProcess(_startPoint, _targetCell.Pos, ProcessTimer.Duration);
        }
    }

    public class LightningBeam_VisualProcess : VisualProcessBase
    {
        private FxPointToPointBeam _fx;
        private readonly Vector3 _start;
        private readonly Vector3 _end;

        public LightningBeam_VisualProcess(IPoint start, IPoint end, int duration) : base(duration)
        {
            // World positions are computed once at construction, so the beam's ends stay fixed for
            // the whole effect.
            _start = Match3Utils.GridToWorld(start.X, start.Y, -2);
            _end = Match3Utils.GridToWorld(end.X, end.Y, -2);
        }

        protected override void DoOnEnter()
        {
            var fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_LightningBeam");

            _fx = fx.GetComponent<FxPointToPointBeam>();
            _fx.Play(_start, _end);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            _fx.Stop();
        }
    }
}
