/*
 * Reward window that shows rewards under an injected icon, animates them in, and on Take sends
 * them to fly targets before closing. Initialize builds the descriptions, hides the HUD, and keeps
 * both closing and the Take button off until the animator's callback shows the button. Fly targets
 * come from SetTargets, matched by reward type and id, and otherwise from the HUD. Take moves the
 * element views and injected modules onto the overlay screen for the tween-out. OnClosed restores
 * the HUD, destroys the overlay and this window, then runs the close callback.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Animation;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.ComponentProxy.Common.UI;
using Weldavo.Core.ComponentProxy.Spine;
using Weldavo.Core.EC;
using Weldavo.Core.EC.Components.Common;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Events.UIEvents;
using Sirenix.OdinInspector;
using Sounds;
using UI.Components.Module;
using UI.OverlayScreenUI;
using UI.TownMainUI;
using UniRx;
using UnityEngine;

namespace UI.Common.RewardModule
{
    public class RewardUI : WindowUIBase, IAlwaysVisibleUI, IExitGameBlocker
    {
        #region Global Members

        [FoldoutGroup("Reward")] public RewardsElementsView ElementsView;
        [FoldoutGroup("Reward")] public RewardsAnimatorModule RewardsAnimatorModule;
        [FoldoutGroup("Reward")] public UIModuleInjector ModuleInjector;
        [FoldoutGroup("Reward")] public LocalizedTextModule Title;
        [FoldoutGroup("Reward")] public LocalizedTextModule Description;
        [FoldoutGroup("Reward")] public GameObject TakeButton;
        [FoldoutGroup("Reward"), ShowInInspector] private List<Reward> _rewards;
        private Action _onTake;
        private Action _onClose;
        [SerializeField] private GameObject _particles;
        public bool DontShowHud;

        #endregion

        #region API

        public RewardUI Initialize(ModuleInjection icon, List<Reward> rewards, Action callback = null)
        {
            // Builds one description per reward in the same order, so descriptions and rewards
            // line up by index.
            return Initialize(icon, rewards, rewards.Select(r => RewardHelper.GetRewardDescription(r)).ToList(), callback);            
        }

        public RewardUI Initialize(ModuleInjection icon, List<Reward> rewards, List<RewardDescription> descriptions, Action callback = null)
        {
            base.Initialize();
            _rewards = rewards;
            // This callback runs on close, not on Take; AddTakeCallback covers Take.
            _onClose = callback;

            ModuleInjector.Inject(GameSession, icon);
            ElementsView.Set(descriptions);

            HUDUIBase hud = UiManager.GetUI<HUDUIBase>();
            if (hud != null)
            {
                hud.SetVisibility(false);
            }

            SetPhysicalClosable(false);
            SetTakeButtonState(false);

            // The animator receives the target lookup, the rewards, the element views in list
            // order, a callback that shows the Take button, and Close.
            RewardsAnimatorModule.Initialize(
                Getter,
                rewards,
                ElementsView.Instances.Select((view, i) => (MonoBehaviour) view).ToList(),
                () =>
                {
                    SetTakeButtonState(true);
                },
                Close
            );

            RewardsAnimatorModule.OnTweenIn();
            // With no rewards, the no-fade intro trigger is used.
            RewardsAnimatorModule.MainAnimator.SetTrigger(rewards.Count > 0 ? TWEEN_IN_FADE : TWEEN_IN_NO_FADE);

            Description.gameObject.SetActive(false);

            // Particles are switched on one frame after Initialize.
            Observable
                .NextFrame()
                .Subscribe(unit =>
            {
                if (_particles != null)
                {
                    _particles.SetActive(true);
                }
            });

            UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_single_appear));

            return this;
        }

        /// <summary>
        /// Hides the dark backdrop instantly and updates the camera, then runs the callback on the
        /// next frame.
        /// </summary>
        public void PrewarmCamera(Action callback)
        {
            DarkInstantHide();
            UpdateCamera();
            
            Observable.NextFrame().Subscribe(
                unit => { callback.CallSafe(); }
            );
        }
        
        public RewardUI SetTitle(string key, object[] parameters = null)
        {
            Title.UpdateKey(key, parameters);

            return this;
        }

        public RewardUI SetDescription(string key, object[] parameters = null)
        {
            Description.UpdateKey(key, parameters);
            Description.gameObject.SetActive(true);

            return this;
        }

        public RewardUI SetTargets(Dictionary<RewardsAnimatorModule.RewardModel, Transform> targets)
        {
            _targets = targets;

            return this;
        }

        public void SetTakeButtonState(bool state)
        {
            TakeButton.gameObject.SetActive(state);
        }

        public RewardUI AddTakeCallback(Action callback)
        {
            // Callbacks accumulate; each one runs on Take before the HUD is blocked.
            _onTake += callback;

            return this;
        }

        #endregion

        /// <summary>
        /// A SetTargets entry wins when its key has the same reward type and id, not necessarily
        /// the same instance. Otherwise the HUD's transform for that item is used, or null when
        /// there is no HUD.
        /// </summary>
        private Transform Getter(RewardsAnimatorModule.RewardModel model)
        {
            Transform target = null;
            if (_targets != null)
            {
                foreach (KeyValuePair<RewardsAnimatorModule.RewardModel, Transform> pair in _targets)
                {
                    if (pair.Key.RewardType == model.RewardType && pair.Key.RewardId == model.RewardId)
                    {
                        return pair.Value;
                    }
                }
            }

            HUDUIBase hud = UiManager.GetUI<HUDUIBase>();
            if (hud != null)
            {
                target = hud.GetTargetTransformByItemType(model.RewardType, model.RewardId);
            }

            return target;
        }

        [UIAction]
        public void Take()
        {
            SetInteractable(false);
            _onTake?.Invoke();
            
            HUDUIBase hud = UiManager.GetUI<HUDUIBase>();
            if(hud != null) hud.BlockHudActivity = true;
            
            // With fly targets, the animation starts through an immediate DOTween callback.
            // Otherwise it is handed to DarkHide.
            if (_targets.Count > 0)
            {
                DOTween.Sequence().AppendCallback(Animation(hud));
            }
            else
            {
                DarkHide(Animation(hud));
            }
        }

        private static readonly int TWEEN_IN_FADE = Animator.StringToHash("TweenInFade");
        private static readonly int TWEEN_IN_NO_FADE = Animator.StringToHash("TweenInNoFade");
        private static readonly int TWEEN_OUT = Animator.StringToHash("TweenOut");
        private static readonly int TWEEN_OUT_HACK = Animator.StringToHash("TweenOutHack");

        /// <summary>
        /// Returns a callback that sets up the overlay and shows the HUD unless DontShowHud is set.
        /// After 0.25 s it reparents the reward views and modules onto the overlay, registers each
        /// icon as a fly target and fires the tween-out trigger.
        /// </summary>
        private TweenCallback Animation(HUDUIBase ui)
        {            
            return () =>
            {
                OverlayScreenUI.OverlayScreenUI overlay = UiManager.GetOrCreateUi<OverlayScreenUI.OverlayScreenUI>(GameSession);
                overlay.SetupScreen(this);
                
                if(ui != null && !DontShowHud) ui.SetVisibility(true);

                Observable.Timer(TimeSpan.FromSeconds(0.25f)).Subscribe(l =>
                {
                    foreach (ImageAndTextView view in ElementsView.Instances)
                    {
                        view.transform.SetParent(overlay.transform);
                    }

                    // Modules are paired with _targets keys by position, so the "root" and "icon"
                    // roots need at least as many injections as there are targets.
                    List<UIModule> viewModules = ModuleInjector.Roots.First(root => root.ID.Equals("root")).Injections;
                    List<UIModule> iconModules = ModuleInjector.Roots.First(root => root.ID.Equals("icon")).Injections;
                    int i = 0;
                    foreach (RewardsAnimatorModule.RewardModel reward in _targets.Keys)
                    {
                        RewardsAnimatorModule.AddDataTarget(reward, iconModules[i]);
                        viewModules[i].transform.SetParent(overlay.transform);
                        iconModules[i].transform.SetParent(overlay.transform);
                        ++i;
                    }

                    RewardsAnimatorModule.OnTweenOut();
                    RewardsAnimatorModule.MainAnimator.SetTrigger(_targets.Count > 0 ? TWEEN_OUT_HACK : TWEEN_OUT);

                    SetTakeButtonState(false);

                    UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_chest_open));
                });
            };
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // HUD activity is unblocked, the overlay and this window are destroyed, and only then
            // does the close callback from Initialize run.
            UiManager.GetUI<HUDUIBase>()?.IsBlockHudActivity(false);

            UiManager.GetUI<OverlayScreenUI.OverlayScreenUI>(false)?.Destroy();
            Destroy();
            _onClose?.Invoke();
        }

        /// <summary>
        /// Empty by default, so without SetTargets, Take goes through DarkHide and every reward's
        /// target comes from the HUD.
        /// </summary>
        private Dictionary<RewardsAnimatorModule.RewardModel, Transform> _targets = new Dictionary<RewardsAnimatorModule.RewardModel, Transform>();
    }
}
