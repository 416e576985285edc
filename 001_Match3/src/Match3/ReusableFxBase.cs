/*
 * A pooled effect driven by a serialized list of actions. Each action targets a GameObject that
 * carries a legacy Animation, a ParticleSystem, an Animator or a TrailRenderer. Play runs the
 * actions in list order and then calls the OnPlay hook for subclasses; Reset rewinds each target
 * to its starting state without playing it. Components are fetched with GetComponent on every
 * call, so each target must carry the component its action type uses.
 */
using System;
using System.Collections.Generic;
using Weldavo.Fx.Particles;
using UnityEngine;

namespace Match3
{
    public class ReusableFxBase : ReusableObject
    {
        /// <summary>
        /// AnimatorStateName on an action is read only for PLAY_ANIMATION entries.
        /// </summary>
        [SerializeField] protected List<FxActivateAction> Actions;


        /// <summary>
        /// legacyAnimSpeed affects only legacy Animation actions; for example, 2 plays their clips
        /// at double speed. OnPlay runs after every action has started.
        /// </summary>
        public void Play(float legacyAnimSpeed = 1)
        {
            foreach (var action in Actions)
            {
                PlayAction(action, legacyAnimSpeed);
            }

            OnPlay();
        }

        protected void PlayAction(FxActivateAction action, float legacyAnimSpeed = 1)
        {
            // The defined values are 0, 1, 3 and 4. Any other value matches no case and does
            // nothing.
            switch (action.ActionType)
            {
                case FxActivateAction.FxActivateActionType.PLAY_ANIMATION_LEGACY:
                    PlayAnimationLegacy(action, legacyAnimSpeed);
                    break;
                case FxActivateAction.FxActivateActionType.PLAY_PARTICLES:
                    PlayParticles(action);
                    break;
                case FxActivateAction.FxActivateActionType.PLAY_ANIMATION:
                    PlayAnimation(action);
                    break;
                case FxActivateAction.FxActivateActionType.PLAY_TRAIL:
                    PlayTrail(action);
                    break;
            }
        }


        protected virtual void OnPlay()
        {
        }

        /// <summary>
        /// Plays the Animation's default clip. If the Animation has no default clip, nothing plays.
        /// </summary>
        private void PlayAnimationLegacy(FxActivateAction action, float speed = 1)
        {
            var animation = action.TargetGO.GetComponent<Animation>();
            if (animation.clip != null)
            {
                PlayAnimationLegacy(action, animation.clip.name, speed);
            }
        }

        /// <summary>
        /// Speed is set on the AnimationState before Play. An empty clip name, or a name with no
        /// state on the Animation, is ignored.
        /// </summary>
        protected void PlayAnimationLegacy(FxActivateAction action, string clipName, float speed = 1)
        {
            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }

            var animation = action.TargetGO.GetComponent<Animation>();
            var animationState = animation[clipName];
            if (animationState != null)
            {
                animationState.speed = speed;
                animation.Play(clipName);
            }
        }

        /// <summary>
        /// The Animator is re-enabled here because ResetAnimation leaves it disabled.
        /// </summary>
        private void PlayAnimation(FxActivateAction action)
        {
            var animator = action.TargetGO.GetComponent<Animator>();
            animator.enabled = true;
            animator.Play(action.AnimatorStateName);
        }

        private void PlayParticles(FxActivateAction action)
        {
            // Clearing first removes particles left from a previous use. ResetParticles also
            // clears any trail on the same target.
            ResetParticles(action);
            var ps = action.TargetGO.GetComponent<ParticleSystem>();
            ps.Play();
        }

        /// <summary>
        /// A trail only needs clearing; the TrailRenderer then draws as the object moves.
        /// </summary>
        private void PlayTrail(FxActivateAction action)
        {
            ResetTrail(action);
        }

        /// <summary>
        /// After a Reset, Animator targets stay disabled until the next Play.
        /// </summary>
        public void Reset()
        {
            foreach (var action in Actions)
            {
                switch (action.ActionType)
                {
                    case FxActivateAction.FxActivateActionType.PLAY_ANIMATION_LEGACY:
                        ResetAnimationLegacy(action);
                        break;
                    case FxActivateAction.FxActivateActionType.PLAY_PARTICLES:
                        ResetParticles(action);
                        break;
                    case FxActivateAction.FxActivateActionType.PLAY_ANIMATION:
                        ResetAnimation(action);
                        break;
                    case FxActivateAction.FxActivateActionType.PLAY_TRAIL:
                        ResetTrail(action);
                        break;
                }
            }
        }

        private void ResetAnimationLegacy(FxActivateAction action)
        {
            var animation = action.TargetGO.GetComponent<Animation>();
            if (animation.clip != null)
            {
                ResetAnimationLegacy(action, animation.clip.name);
            }
        }

        private void ResetAnimationLegacy(FxActivateAction action, string clipName)
        {
            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }

            var animation = action.TargetGO.GetComponent<Animation>();
            var animationState = animation[clipName];
            if (animationState != null)
            {
                // Play, then rewinding to time 0, Sample and Stop puts the clip's first frame onto
                // the object, so it rests in its starting pose.
                animation.Play(clipName);
                animationState.time = 0;
                animation.Sample();
                animation.Stop();
            }
        }

        private void ResetAnimation(FxActivateAction action)
        {
            var animator = action.TargetGO.GetComponent<Animator>();
            // Jumping to normalized time 0 on layer 0 and calling Update(0) applies the first pose
            // at once. Disabling the Animator afterwards keeps it frozen in that pose.
            animator.Play(action.AnimatorStateName, 0, 0f);
            animator.Update(0);
            animator.enabled = false;
        }

        private void ResetParticles(FxActivateAction action)
        {
            var ps = action.TargetGO.GetComponent<ParticleSystem>();
            ps.Clear(true);
            ResetTrail(action);
        }

        private void ResetTrail(FxActivateAction action)
        {
            var trail = action.TargetGO.GetComponent<TrailRenderer>();
            if (trail != null)
            {
                trail.Clear();
            }
        }
    }

    [Serializable]
    public class FxActivateAction
    {
        public FxActivateActionType ActionType;
        public GameObject TargetGO;
        public string AnimatorStateName;

        public enum FxActivateActionType
        {
            PLAY_ANIMATION_LEGACY = 0,
            PLAY_PARTICLES = 1,
            PLAY_ANIMATION = 3,
            PLAY_TRAIL = 4,
        }
    }
}
