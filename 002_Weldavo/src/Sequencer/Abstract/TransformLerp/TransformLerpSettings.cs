using System.Collections.Generic;
using Weldavo.Animation;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    [CreateAssetMenu(fileName = nameof(TransformLerpSettings), menuName = "Weldavo/Effects/TransformLerp/Settings")]
    public class TransformLerpSettings : TransformLerpSettingsBase
    {
        public float Time = 1f;

        public TransformLerpPositionCurve Position;
        public TransformLerpRotationCurve Rotation;
        public TransformLerpScaleCurve Scale;
        public List<TransformLerpSettingsModule> Modules = new List<TransformLerpSettingsModule>();

        public override float GetTime()
        {
            return Time;
        }

        public override TransformLerpSettingsPlayerBase GetPlayer()
        {
            return new TransformLerpSettingsPlayer(this);
        }
    }
}
