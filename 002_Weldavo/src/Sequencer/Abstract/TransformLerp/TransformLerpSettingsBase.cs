using Weldavo.Core.ScriptableObject;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    /// <summary>How a target flies from one point to another: the duration, and the player that places it at each state.</summary>
    public abstract class TransformLerpSettingsBase : SelectableScriptableObject
    {
        public abstract float GetTime();

        /// <summary>A new player (one for each target: it keeps the target's own start values).</summary>
        public abstract TransformLerpSettingsPlayerBase GetPlayer();
    }
}
