/*
 * Plays a landing bounce. On entry it picks one of two landing sounds at random, each update
 * offsets the chip vertically by the EndFallCurve value, and exit puts the chip back at its start
 * position.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class EndFallChip_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 startPos;
        private readonly Chip chip;
        private bool isBreaked;

        public EndFallChip_VisualProcess(Chip chip, int duration) : base(duration)
        {
            this.chip = chip;
            startPos = chip.GameObject.transform.position;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.GameSounds.PlaySound(M3Core.Instance.Random.NextDouble() > 0.5 ? AudioClipName.chip_land_1 : AudioClipName.chip_land_2);
        }

        public override void OnUpdate()
        {
            if (isBreaked)
            {
                return;
            }
            // If the chip is gone, has no model, or starts falling or swapping again, the bounce
            // stops for good so it does not fight the new movement.
            if (chip == null || chip.GameObject == null || chip.TopModel == null || chip.States.Falling.Exists() || chip.States.Swaping.Exists())
            {
                isBreaked = true;
                return;
            }

            float offsetY = Utils.Constants.Instance.EndFallCurve.Evaluate(Progress);
            chip.GameObject.transform.position = startPos + new Vector3(0f, offsetY, 0f);
        }

        public override void OnExit()
        {
            // The same checks guard the reset, so a chip that has moved on is not snapped back.
            if (isBreaked || chip == null || chip.GameObject == null || chip.TopModel == null || chip.States.Falling.Exists() || chip.States.Swaping.Exists())
            {
                return;
            }
            chip.GameObject.transform.position = startPos;
        }
    }
}
