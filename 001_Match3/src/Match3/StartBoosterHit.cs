/*
 * Nudges a chip slightly along a direction and back as a visual effect lasting 0.4 s worth of
 * frames; the logic process has no logic of its own. The visual process records the chip's world
 * position, moves toward a point 0.05 units along dir by a configured curve, and restores the
 * start position on exit.
 */
using UnityEngine;

namespace Match3
{
    public class StartBoosterWave_LogicProcess : ImmidiateProcessBase
    {
        private readonly Chip chip;
        private readonly Vector3 dir;

        public StartBoosterWave_LogicProcess(Chip chip, Vector3 dir)
        {
            this.chip = chip;
            this.dir = dir;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new StartBoosterWave_VisualProcess(chip, dir, FrameManager.TimeToFrames(0.4f));
        }
    }

    public class StartBoosterWave_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 startPos;
        private readonly Vector3 endPos;
        private readonly Transform transform;
        
        public StartBoosterWave_VisualProcess(Chip chip, Vector3 dir, int duration) : base(duration)
        {
            if (chip == null || chip.GameObject == null)
                return;

            transform = chip.GameObject.transform;
            startPos = transform.position;
            // The offset scales with the length of dir, so a unit dir moves the chip at most 0.05
            // world units.
            endPos = startPos + dir * 0.05f;
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            if (transform == null)
                return;
            
            // Vector3.Lerp clamps its factor, so curve values below 0 or above 1 hold the chip at
            // startPos or endPos.
            transform.position = Vector3.Lerp(startPos, endPos, Utils.Constants.Instance.StartBoosterWavePos.Evaluate(Progress));
        }

        public override void OnExit()
        {
            if (transform == null)
                return;
            
            transform.position = startPos;
        }
    }
}
