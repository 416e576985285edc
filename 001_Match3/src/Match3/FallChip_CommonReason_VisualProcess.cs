/*
 * Animates a chip falling from one grid point to another over the process duration. NORMAL falls
 * move linearly and start slightly below the source cell; other speed types follow the configured
 * fall curve. A chip already flagged as ending a fall starts from its current world position
 * rather than the source cell. On exit the chip is snapped exactly onto the target.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class FallChip_CommonReason_VisualProcess : VisualProcessBase
    {
        private readonly Chip chip;
        private readonly Vector3 startPos;
        private readonly Vector3 endPos;
        private readonly FallSpeedType _fallSpeedType;

        public FallChip_CommonReason_VisualProcess(Chip chip, IPoint from, IPoint to, FallSpeedType fallSpeedType, int duration) : base(duration)
        {
            this.chip = chip;

            if (chip.States.EndFall.Exists())
            {
                startPos = chip.GameObject.transform.position;
            }
            else
            {
                startPos = Match3Utils.GridToWorld(from.X, from.Y, 0f);
            }

            endPos = Match3Utils.GridToWorld(to.X, to.Y, 0f);

            _fallSpeedType = fallSpeedType;

            if (_fallSpeedType == FallSpeedType.NORMAL)
            {
                // Shifts the start down by half the distance covered in one frame. With 10 ticks
                // over a 1-unit fall, the start moves down 1/20 = 0.05 units.
                float durationInTick = duration/Time.deltaTime;
                float missingDistance = Vector3.Distance(endPos, startPos)/(durationInTick*2);
                startPos.y -= missingDistance;
            }

        }

        protected override void DoOnEnter()
        {
            chip.GameObject.transform.position = startPos;
        }

        public override void OnUpdate()
        {
            if (_fallSpeedType == FallSpeedType.NORMAL)
            {
                if (chip.GameObject == null)
                {
                    Debug.LogError($"{chip.Pos}");
                }
                
                chip.GameObject.transform.position = Vector3.Lerp(startPos, endPos, Progress);
            }
            else
            {
                // Curve output replaces Progress as the lerp factor, so non-NORMAL falls can ease
                // while still ending at endPos when the curve reaches 1.
                float curveTime = Constants.Instance.NewFallCurve.Evaluate(Progress);
                chip.GameObject.transform.position = Vector3.Lerp(startPos, endPos, curveTime);
            }
            
        }

        public override void OnExit()
        {
            chip.GameObject.transform.position = endPos;
        }
    }
}
