using Weldavo.Core.ScriptableObject;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract
{
    /// <summary>How an animator is started: which state, on which layer, from which point of it.</summary>
    [CreateAssetMenu(fileName = nameof(PlayAnimatorBehavior), menuName = "Weldavo/Effects/PlayAnimatorBehavior")]
    public class PlayAnimatorBehavior : SelectableScriptableObject
    {
        public string StateName;
        public int Layer = -1;
        [Range(0f, 1f)] public float NormalizedTime;

        public void Play(Animator animator)
        {
            animator.Play(StateName, Layer, NormalizedTime);
        }
    }
}
