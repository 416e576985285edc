using UnityEngine;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    public abstract class TransformLerpSettingsPlayerBase
    {
        /// <summary>Places the target at the given state (0 = at from, 1 = at to) of its flight.</summary>
        public abstract void Play(UnityEngine.Component target, Vector3 from, Vector3 to, float state);
    }
}
