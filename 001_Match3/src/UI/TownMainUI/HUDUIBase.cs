/*
 * Base class for the town HUD screen. SetVisibility runs a panel tween only when the requested
 * state differs from the stored one, and it turns interaction off while panels move. Widgets are
 * injected or rejected through ModuleInjector. The injector's callbacks record each resulting
 * Widget by instance ID and, when the injection names a HUD type, by that type. The getters below
 * read from these registries. The mail widget is driven by the inbox count at Initialize and by
 * MailCountChangedEvent. Subclasses must supply reward target transforms.
 */
using System;
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using JetBrains.Annotations;
using UI.Components.Module;
using UI.Components.TweenIn;
using UI.Widgets;
using UI.Widgets.Lives;
using UI.Widgets.Mail;
using UI.Widgets.Ruby;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TownMainUI
{
    public abstract class HUDUIBase : ScreenUIBase, IAlwaysVisibleUI
    {
        [SerializeField] private UIPanelsAnimator _panelsAnimator;

        /// <summary>
        /// Set to true when TweenIn starts and back to false only inside the animator's completion
        /// callback.
        /// </summary>
        public bool IsTweenInInProgress { get; private set; }

        /// <summary>
        /// Блок всех кликов по иконках в худе.
        /// </summary>
        [NonSerialized] public bool BlockHudActivity;
        public HudVisbilityBehaviour HudVisibilityBehaviour = new HudVisbilityBehaviour();

        public RubyWidgetUI RubyWidget;
        public LifeWidgetUI LifeWidget;
        public UIModuleInjector ModuleInjector;

        /// <summary>
        /// Last requested visibility. It is written by SetVisibility and by both instant methods,
        /// and it is compared before any animation runs.
        /// </summary>
        private bool _hudState;
        /// <summary>
        /// Registry keyed by widget instance ID. Filled by InjectWidget callbacks and emptied by
        /// RejectWidget callbacks.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, Widget> _widgets = new System.Collections.Generic.Dictionary<string, Widget>();

        /// <summary>
        /// Second registry keyed by HUD widget type. Only injections with a HudWidgetType value add
        /// entries here.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<WidgetType, Widget> _widgetsByType = new System.Collections.Generic.Dictionary<WidgetType, Widget>();

        /// <summary>
        /// Called through CallSafe at the end of each animated TweenIn.
        /// </summary>
        public Action OnTweenInCompleted;

        public override void Initialize()
        {
            base.Initialize();
           
            // When the Friends list is null, a count of 0 is used, which makes the mail widget be
            // rejected instead of injected.
            UpdateWidgetMail(FacebookManager.Instance.Friends != null ? GameSession.MessageManager.GetInboxLen() : 0);
        }

        public void SetVisibility(bool state)
        {
            // Example: with _hudState false, SetVisibility(true) runs TweenIn. A second
            // SetVisibility(true) starts no new animation.
            if (_hudState != state)
            {
                if (state)
                {
                    TweenIn();
                }
                else
                {
                    TweenOut();
                }
            }

            // Stored even when unchanged, so the field always matches the last request.
            SetVisibilityStateValue(state);
        }

        public void SetVisibilityStateValue(bool state)
        {
            _hudState = state;
        }

        public void TweenIn(System.Action callback = null)
        {
            IsTweenInInProgress = true;
            // Show is called before the tween so the panels are visible while they animate in.
            Show();

            _panelsAnimator.TweenIn(() =>
            {
                IsTweenInInProgress = false;
                OnTweenInCompleted.CallSafe();
                // Interaction is turned back on only after the panels finish moving in. Then the
                // caller's callback runs.
                SetInteractable(true);
                callback?.Invoke();
            });
        }

        public void TweenOut()
        {
            SetInteractable(false);
            _panelsAnimator.TweenOut(() => SetInteractable(true));
        }

        public void TweenInInstant()
        {
            // The instant variants update the stored state themselves. As a result, a later
            // SetVisibility with the same value does nothing.
            SetVisibilityStateValue(true);
            SetInteractable(true);
            _panelsAnimator.InstantTweenIn();
        }

        public void TweenOutInstant()
        {
            SetVisibilityStateValue(false);
            SetInteractable(false);
            _panelsAnimator.InstantTweenOut();
        }

        #region Events

        [UIAction]
        public virtual void OnSettingsClicked()
        {
            UIEventManager.OnEvent(new OpenSettingsWindowEvent());
            GameSession.FSM.State.PlayButtonSound();
        }

        /// <summary>
        /// Marked NotNull, so every override must return a transform.
        /// </summary>
        [NotNull]
        public abstract Transform GetTargetTransformByItemType(RewardType type, string id);

        public void IsBlockHudActivity(bool value)
        {
            BlockHudActivity = value;
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            switch (e)
            {
                case MailCountChangedEvent mail:
                    UpdateWidgetMail(mail.Count);
                    break;
            }
        }

        #endregion

        #region Главный Мэйл

        protected virtual void UpdateWidgetMail(int count)
        {
            // The same injection data, made of prefab path, "side_widgets" container and widget
            // name, is built for both inject and reject, so both act on the same mail widget.
            ModuleInjection injection = new MailWidgetInjection
            (
                count,
                "Prefabs/UI/Widgets/" + typeof(MailWidget).Name,
                "side_widgets",
                typeof(MailWidget).Name
            );

            // A count of zero or below removes the widget.
            if (count > 0)
            {
                InjectWidget(injection);
            }
            else
            {
                RejectWidget(injection);
            }
        }

        #endregion

        #region Yield

        protected void InjectWidget(ModuleInjection injection, Action callback = null)
        {
            // The callback runs whether or not a module was produced. Modules that are not a
            // Widget are not recorded. Re-injecting with the same instance ID overwrites the
            // earlier entry.
            ModuleInjector.Inject(GameSession, injection, module =>
            {
                if (module != null)
                {
                    if (module is Widget widget)
                    {
                        _widgets[widget.InstanceID] = widget;
                        if (injection.HudWidgetType.HasValue)
                            _widgetsByType[injection.HudWidgetType.Value] = widget;
                    }
                }

                callback.CallSafe();
            });
        }

        protected void RejectWidget(ModuleInjection injection)
        {
            // Entries are removed using the instance ID of the module handed back by the injector.
            ModuleInjector.Reject(injection, module =>
            {
                if (module != null)
                {
                    if(module is Widget widget)
                    {
                        _widgets.Remove(widget.InstanceID);
                        if (injection.HudWidgetType.HasValue)
                            _widgetsByType.Remove(injection.HudWidgetType.Value);
                    }
                }
            });
        }

        #endregion

        #region Getter Setter

        public Widget GetWidget(WidgetType type)
        {
            // Uses the dictionary indexer, so asking for a type that was never registered throws
            // KeyNotFoundException. The same holds for GetWidget(string).
            return _widgetsByType[type];
        }

        public Widget GetWidget(string id)
        {
            return _widgets[id];
        }

        public System.Collections.Generic.List<Widget> GetWidgets<T>()
        {
            return GetWidgets(typeof(T));
        }

        public System.Collections.Generic.List<Widget> GetWidgets(System.Type type)
        {
            // Matches the exact runtime type, so subclasses of the type are not returned. Null
            // entries are skipped.
            return _widgets.Values.Where(a => a != null && a.GetType() == type).ToList();
        }

        #endregion
    }
}
