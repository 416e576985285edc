/*
 * Runtime view for a Confectum tier. The module keeps one state object per tier, shows only the
 * current one, plays the animation named by its injection and sets up the reward tooltip. Each
 * state forwards animation or click callbacks to handlers that its owner assigns. A reward module
 * turns a previous state's reward callback into revealing the next state, and a warning module
 * picks its icon from the model.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;
using UI.Common.Tooltip;
using UI.Components.Module;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Confectum.UI
{
    public class ConfectumModule : UIModule
    {
        public const string ANIMATION_BRIEF = "Brief";
        public const string ANIMATION_FIELD = "Field";
        public const string ANIMATION_REWARD = "Reward";
        public const string ANIMATION_FADE_IN = "Fade In";

        private ConfectumModel _model;

        public List<ConfectumModuleState> States;
        public RewardTooltip Tooltip;
        public TransformLerpSettings LerpSettings;

        /// <summary>
        /// Tier is used directly as an index, so it must lie in 0..States.Count-1.
        /// </summary>
        public ConfectumModuleState Active => States[_model.Tier];

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = (injection as ConfectumModuleInjection)!.Model;

            // Only the state whose index equals the tier stays active. With tier 1 and three
            // states, states 0 and 2 are hidden.
            for (int i = 0; i < States.Count; i++)
            {
                States[i].gameObject.SetActive(i == _model.Tier);
            }

            Active.Animator.Play((injection as ConfectumModuleInjection)!.Animation);
            Tooltip.Initialize(_model.RewardConfig.Items, _model.Settings.TooltipKey);
            Tooltip.transform.SetLocalY(_model.Settings.TooltipOffset);
            Tooltip.gameObject.SetActive((injection as ConfectumModuleInjection)!.Tooltip);
            Tooltip.Margin = 50;
        }

        public Vector3 GetAnchorPosition()
        {
            // Falls back to the module's own position when the active state has no anchor
            // assigned.
            if (Active.Anchor != null)
            {
                return Active.Anchor.position;
            }
            
            return transform.position;
        }
    }

    public class ConfectumModuleState : UIModule
    {
        /// <summary>
        /// The trigger hash is computed once and reused by every OnClick.
        /// </summary>
        private static readonly int TAP = Animator.StringToHash("Tap");
        
        public Animator Animator;
        public Transform Anchor;

        /// <summary>
        /// Handlers have private getters, so outside code can only assign them. Each On method
        /// invokes its handler and does nothing when the handler is unset.
        /// </summary>
        public System.Action OnActionHandler { private get; set; }
        public System.Action OnFinishHandler { private get; set; }
        public System.Action OnRewardHandler { private get; set; }

        public void OnClick()
        {
            Animator.SetTrigger(TAP);
        }
        
        public void OnAction()
        {
            OnActionHandler?.Invoke();
        }
        
        public void OnFinish()
        {
            OnFinishHandler?.Invoke();
        }

        public void OnReward()
        {
            OnRewardHandler?.Invoke();
        }
    }
    
    public class ConfectumReward : UIModule
    {
        public ConfectumModuleState Prev;
        public ConfectumModuleState Next;
        public Animator EffectAnimator;
        public List<ParticleSystem> Particles;
        
        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);

            // The particles and the next state start hidden and appear only when Prev reports the
            // reward.
            Particles.Do(p => p.gameObject.SetActive(false));
            Next.gameObject.SetActive(false);
            
            // The handler is assigned before the Reward animation starts, so it is in place when
            // Prev's OnReward fires.
            Prev.OnRewardHandler = () =>
            {
                Particles.Do(p => p.gameObject.SetActive(true));
                EffectAnimator.Play("Effect");    
                Next.gameObject.SetActive(true);
                Next.Animator.Play("Fade In");
            };
            Prev.Animator.Play(ConfectumModule.ANIMATION_REWARD);
        }
    }

    public class ConfectumWarning : UIModule
    {
        public Image View;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            var model = (injection as ConfectumWarningInjection)!.Model;
            // Uses the icon for the tier below the current one, so tier 0 passes -1.
            View.sprite = model.GetWarningIcon(model.Tier - 1);
        }
    }
}
