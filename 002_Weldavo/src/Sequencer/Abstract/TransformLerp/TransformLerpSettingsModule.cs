using Weldavo.Core.ScriptableObject;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    /// <summary>An extra part of a TransformLerpSettings, applied to the target at each state of the lerp.</summary>
    public abstract class TransformLerpSettingsModule : SelectableScriptableObject
    {
        public abstract void Lerp(float state, UnityEngine.Component target);
    }
}
