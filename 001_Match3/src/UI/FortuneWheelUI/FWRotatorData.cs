/*
 * Tuning values for the wheel rotator, kept as a ScriptableObject asset that is created from the
 * editor's create menu. The deceleration state also reads MaxWheelRollingSpeed to turn the
 * rotator's current speed into a 0..1 speed for the LED animation.
 */
using Weldavo.Helpers;
using UnityEngine;
using Easing = Weldavo.Helpers.CustomTweensHelper.Easing;

namespace UI.FortuneWheelUI
{
    [CreateAssetMenu(menuName = "SYTAREX/FortuneWheel/RotatorData", fileName = "RotatorData")]
    public class FWRotatorData : ScriptableObject
    {
        public float MaxWheelRollingSpeed = 460f;
        public float WheelRollingSpeedAcceleration = 460f;
        public int AdditionalCirclesToRoll = 1;
        public float CriticalAngleBegin = 10f;
        public float CriticalAngleEnd = 4.5f;

        public float LeverReturnSpeed = 30f;
        public float RadiusDiffer = 3.25f;
        public float MaxLeverAngle = 60f;

        public Easing StopEasing = Easing.InOutCubic;
        public Easing BackwardEasing = Easing.InOutCubic;
        [Range(0f, 1f)] public float WheelStopSpeed = 0.15f; // 0 .. 1
        [Range(0f, 1f)] public float WheelBackwardsStopSpeed = 0.45f; // 0 .. 1
        public float DecelerationModifier = 1f;
        /// <summary>
        /// 18 * 10 evaluates to 180 degrees, which is half a turn.
        /// </summary>
        public float AngleToDecelerate = 18 * 10; // 0 .. 360
        public float RandomStopSpeedInterval = 0.1f;
        public float StopDelay = 0.16f;

        public float MinAngleToAdditionalCircle = 135.0f; // 0 ... 360

        public float BackwardMultiplier = 3f;
        public float BackwardMinSpeed = 0.1f;

        public float RightBorder = 0.35f;
        public float LeftBorder = -0.4f;
    }
}
