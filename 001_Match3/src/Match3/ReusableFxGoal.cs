/*
 * A goal effect that plays the named release or idle clip on the first action's legacy Animation
 * at speed 1, so Actions needs at least one entry. releaseDuration is only a serialized value that
 * callers read.
 */
using Weldavo.Fx.Particles;
using UnityEngine;

namespace Match3
{
    public class ReusableFxGoal : ReusableFxBase
    {
        [SerializeField] private float releaseDuration;
        [SerializeField] private string releaseAnimName;
        [SerializeField] private string idleAnimName;

        public float GetReleaseDuration()
        {
            return releaseDuration;
        }

        public void PlayRelease()
        {
            PlayAnimationLegacy(Actions[0], releaseAnimName);
        }

        public void PlayIdle()
        {
            PlayAnimationLegacy(Actions[0], idleAnimName);
        }

        public void Stop()
        {
            var animation = Actions[0].TargetGO.GetComponent<Animation>();
            animation.Stop();
        }
    }
}
