/*
 * Keeps overlay widgets pinned above world points seen by the expedition camera. Widgets are
 * spawned through SimplePool from per-type templates, parented under a per-type root and kept in
 * one list keyed by uid and widget type. Each holds a delegate that returns its current world
 * target. UpdateWidget projects that target to the screen and places the widget there, or hides it
 * by zero scale when it is off-screen. In this class, positions are refreshed on create, on state
 * changes, through UpdateWidgets and on the HUD visibility event. Find widgets for a uid collapse
 * that uid's other widgets while they exist.
 */
using Weldavo.Core.Extensions;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Expeditions.UI.WidgetsScreen
{
    public class WidgetsScreenUI : UiBase
    {
        /// <summary>
        /// Templates, deactivated in Awake; the widgets on screen are pooled copies of them.
        /// </summary>
        public ExpeditionWidget EnergyWidget;
        public ExpeditionWidget FindAvailableWidget;
        public ExpeditionWidget FindUnavailableWidget;
        public ExpeditionWidget BuildWidget;
        public ExpeditionWidget StarsWidget;
        public ExpeditionWidget TutorialHandWidget;
        public ExpeditionWidget TimerWdiget;

        /// <summary>
        /// Parents per widget type. An Energy widget moves between the group root and the selected
        /// root as its state changes.
        /// </summary>
        public RectTransform EnergyGroupRoot;
        public RectTransform EnergySelectedRoot;
        public RectTransform FindRoot;
        public RectTransform BuildRoot;
        public RectTransform StarsRoot;
        public RectTransform TutorialHandRoot;
        public RectTransform TimerRoot;

        public Transform Root;

        public global::Expeditions.Camera.ExpeditionsCamera Camera;

        public float MaxOffset = 0.01f;
        public float VisibilityBorder = 0.01f;
        /// <summary>
        /// Length of every widget collapse, grow and fade tween.
        /// </summary>
        private const float _duration = 0.2f;

        /// <summary>
        /// Live widgets. CreateWidget keeps at most one per uid and type, and a widget leaves the
        /// list as soon as its removal starts.
        /// </summary>
        private readonly List<ExpeditionWidget> _widgetsList = new List<ExpeditionWidget>();
        /// <summary>
        /// When true, Find widgets no longer collapse the Stars widget of the same uid.
        /// </summary>
        public bool AutoHideStarsWidgetsIsBlocked = false;
        
        protected override void Awake()
        {
            base.Awake();

            EnergyWidget.gameObject.SetActive(false);
            FindAvailableWidget.gameObject.SetActive(false);
            FindUnavailableWidget.gameObject.SetActive(false);
            BuildWidget.gameObject.SetActive(false);
            StarsWidget.gameObject.SetActive(false);
            TutorialHandWidget.gameObject.SetActive(false);
            TimerWdiget.gameObject.SetActive(false);

            // Subscribed for the component's lifetime; OnDestroy removes the handler.
            Events.UIEvents.UIEventManager.OnEventAction += OnEventAction;
        }

        private void OnDestroy()
        {
            Events.UIEvents.UIEventManager.OnEventAction -= OnEventAction;
        }

        private void OnEventAction(Events.UIEvents.UIEventBase obj)
        {
            switch (obj)
            {
                case Events.UIEvents.HudVisibilityStateChanged hudVisibilityStateChanged:
                    // Hiding the HUD scales Root to zero instead of deactivating it. All widget
                    // positions and scales are then recomputed.
                    Root.localScale = hudVisibilityStateChanged.State ? Vector3.one : Vector3.zero;
                    UpdateWidgets();
                    break;
            }
        }

        public void CreateWidget(int uid, WidgetType widgetType, Func<Vector3> target, Action onClick)
        {
            // SetOtherState runs even when the widget already exists, so a repeated create still
            // collapses the uid's other widgets.
            var widget = Find(uid, widgetType);
            SetOtherState(uid, widgetType, false);

            if (widget != null)
            {
                return;
            }

            var expeditionWidget = SimplePool.Spawn(GetPrefab(widgetType).gameObject, GetRoot(widgetType), false).GetComponent<ExpeditionWidget>();
            
            expeditionWidget.enabled = true;
            expeditionWidget.transform.Reset();
            expeditionWidget.gameObject.SetActive(true);
            expeditionWidget.Target = target;
            expeditionWidget.OnClickCallback = onClick;
            expeditionWidget.Scale = 1f;
            expeditionWidget.Uid = uid;
            expeditionWidget.WidgetType = widgetType;
            // Permanent widgets survive DestroyWidgets and are removed only by Clear or an
            // explicit destroy.
            expeditionWidget.IsPermanent = widgetType == WidgetType.Build || widgetType == WidgetType.Stars || widgetType == WidgetType.Energy;

            _widgetsList.Add(expeditionWidget);

            // Places the new widget at once instead of waiting for the next refresh.
            UpdateWidget(expeditionWidget);

            // Energy and Stars widgets start collapsed and transparent. They appear only when
            // SetWidgetState calls AnimateIn.
            if (widgetType == WidgetType.Energy || widgetType == WidgetType.Stars)
            {
                expeditionWidget.AnimationRoot.localScale = new Vector3(1f, 0f, 1f);
                expeditionWidget.CanvasGroup.alpha = 0f;
            }
        }

        /// <summary>
        /// Only Find types act here. With state false, every other widget of the same uid collapses
        /// but stays in the list. With state true, those widgets grow back at full size. For
        /// example, creating FindAvailable for uid 5 collapses uid 5's Build widget, and destroying
        /// it brings the Build widget back.
        /// </summary>
        private void SetOtherState(int uid, WidgetType widgetType, bool state)
        {
            if (widgetType != WidgetType.FindAvailable && widgetType != WidgetType.FindUnavailable) return;

            var widgets = _widgetsList.FindAll(expeditionWidget =>
                expeditionWidget.Uid == uid && expeditionWidget.WidgetType != widgetType);

            foreach (var widget in widgets)
            {
                if (state)
                {
                    AnimateIn(widget, true);
                }
                else
                {
                    if(widget.WidgetType == WidgetType.Stars && this.AutoHideStarsWidgetsIsBlocked)
                        continue;
                    
                    AnimateOut(widget, null);
                }
            }
        }

        /// <summary>
        /// Both Find types share FindRoot; an unknown type throws.
        /// </summary>
        private RectTransform GetRoot(WidgetType widgetType)
        {
            switch (widgetType)
            {
                case WidgetType.Energy:
                    return EnergyGroupRoot;
                case WidgetType.FindAvailable:
                    return FindRoot;
                case WidgetType.FindUnavailable:
                    return FindRoot;
                case WidgetType.Build:
                    return BuildRoot;
                case WidgetType.Stars:
                    return StarsRoot;
                case WidgetType.TutorialHand:
                    return TutorialHandRoot;
                case WidgetType.Timer:
                    return TimerRoot;
                default:
                    throw new ArgumentOutOfRangeException(nameof(widgetType), widgetType, null);
            }
        }

        /// <summary>
        /// When no widget matches, nothing is removed, but the uid's other widgets are still
        /// restored.
        /// </summary>
        public void DestroyWidget(int uid, WidgetType widgetType)
        {
            var widget = Find(uid, widgetType);

            DestroyWidget(widget);

            SetOtherState(uid, widgetType, true);
        }
        
        /// <summary>
        /// The widget is disabled and taken out of the list before the animation, so lookups and
        /// UpdateWidgets skip it while it fades. It returns to the pool only when the collapse
        /// ends.
        /// </summary>
        public void DestroyWidget(ExpeditionWidget widget)
        {
            if (widget == null)
            {
                return;
            }

            widget.enabled = false;

            _widgetsList.Remove(widget);
            AnimateOut(widget, () =>
            {
                SimplePool.Despawn(widget.gameObject, false);
                widget.AnimationRoot.Reset();
            });
        }

        /// <summary>
        /// With a CanvasGroup, Y scale and alpha fall to 0 over the shared duration; then callback
        /// runs and AnimationRoot is reset. Without one, the Y scale snaps to 0 and callback runs
        /// at once.
        /// </summary>
        private static void AnimateOut(ExpeditionWidget widget, DG.Tweening.TweenCallback callback)
        {
            if (widget.CanvasGroup != null)
            {
                DOTween.Sequence()
                    .Insert(0f, widget.AnimationRoot.DOScaleY(0f, _duration))
                    .Insert(0f, widget.CanvasGroup.DOFade(0f, _duration))
                    .AppendCallback(() =>
                    {
                        callback?.Invoke();
                        widget.AnimationRoot.Reset();
                    });
            }
            else
            {
                widget.AnimationRoot.transform.localScale = new Vector3(1f, 0f, 1f);
                callback?.Invoke();
            }
        }

        private ExpeditionWidget Find(int uid, WidgetType widgetType)
        {
            return _widgetsList.Find(expeditionWidget => expeditionWidget.Uid == uid && expeditionWidget.WidgetType == widgetType);
        }

        /// <summary>
        /// Only Energy, Stars and Build react; other types are ignored. If no widget matches the
        /// uid, nothing changes.
        /// </summary>
        public void SetWidgetState(int uid, WidgetType widgetType, bool state, string value)
        {
            switch (widgetType)
            {
                case WidgetType.Energy:
                case WidgetType.Stars:
                    SetEnergyWidgetState(uid, widgetType, state, value);
                    break;
                case WidgetType.Build:
                    SetBuildWidgetState(uid, widgetType, state, value);
                    break;
            }
        }

        private void SetEnergyWidgetState(int uid, WidgetType widgetType, bool state, string value)
        {
            var widget = _widgetsList.Find(expeditionWidget =>
                expeditionWidget.Uid == uid && expeditionWidget.WidgetType == widgetType);

            if (widget == null)
            {
                return;
            }

            widget.Text.text = value;
            if (widgetType == WidgetType.Energy)
                widget.Transform.SetParent(state ? EnergySelectedRoot : EnergyGroupRoot);

            AnimateIn(widget, state);

            UpdateWidget(widget);
        }

        private void SetBuildWidgetState(int uid, WidgetType widgetType, bool state, string value)
        {
            var widget = _widgetsList.Find(expeditionWidget =>
                expeditionWidget.Uid == uid && expeditionWidget.WidgetType == widgetType);

            if (widget == null)
            {
                return;
            }

            // The bool maps to the state names "Ready" and "NotReady".
            widget.StateViewContainer.State = state ? "Ready" : "NotReady";

            UpdateWidget(widget);
        }

        /// <summary>
        /// Selected widgets get scale 1 and alpha 1, unselected ones 0.85 and 0.5. X and Z scale
        /// and alpha are set at once, and only Y scale grows over the shared duration, so a widget
        /// from CreateWidget unfolds from a Y scale of 0. Without a CanvasGroup the root goes to
        /// full size in either state, though Scale still records 0.85.
        /// </summary>
        private static void AnimateIn(ExpeditionWidget widget, bool state)
        {
            var scale = state ? 1f : 0.85f;
            widget.Scale = scale;

            if (widget.CanvasGroup != null)
            {
                var alpha = state ? 1f : 0.5f;
                widget.CanvasGroup.alpha = alpha;
                widget.AnimationRoot.localScale = new Vector3(scale, widget.AnimationRoot.localScale.y, scale);
                widget.AnimationRoot.DOScaleY(scale, _duration);
                widget.CanvasGroup.DOFade(alpha, _duration);
            }
            else
            {
                widget.AnimationRoot.transform.localScale = Vector3.one;
            }
        }

        private ExpeditionWidget GetPrefab(WidgetType widgetType)
        {
            switch (widgetType)
            {
                case WidgetType.Energy:
                    return EnergyWidget;
                case WidgetType.FindAvailable:
                    return FindAvailableWidget;
                case WidgetType.FindUnavailable:
                    return FindUnavailableWidget;
                case WidgetType.Build:
                    return BuildWidget;
                case WidgetType.Stars:
                    return StarsWidget;
                case WidgetType.TutorialHand:
                    return TutorialHandWidget;
                case WidgetType.Timer:
                    return TimerWdiget;
                default:
                    throw new ArgumentOutOfRangeException(nameof(widgetType), widgetType, null);
            }
        }

        public void UpdateWidgets()
        {
            foreach (var expeditionWidget in _widgetsList)
            {
                UpdateWidget(expeditionWidget);
            }
        }

        /// <summary>
        /// Projects the target through the expedition camera, then maps the same screen point back
        /// through the UI camera, keeping this transform's z. Off-screen widgets get zero scale and
        /// keep their old position. Visible ones use Scale, so an unselected widget shows at 0.85.
        /// </summary>
        private void UpdateWidget(ExpeditionWidget expeditionWidget)
        {
            var screenPosition = Camera.Camera.WorldToScreenPoint(expeditionWidget.Target());

            var widgetVisible = this.IsVisible(screenPosition);

            expeditionWidget.Transform.localScale =
                expeditionWidget.Scale * (widgetVisible ? Vector3.one : Vector3.zero);

            if (!widgetVisible)
            {
                return;
            }

            expeditionWidget.Transform
                .position = global::UI.Components.UICamera.Instance.Camera.ScreenToWorldPoint(screenPosition).WithZ(
                    transform.position.z);
        }

        private bool IsVisible(Vector2 screenPosition)
        {
            // Only x and y are tested: on a screen 1080 pixels wide, a point at x 1100 is
            // off-screen.
            return new Rect(0f, 0f, Screen.width, Screen.height).Contains(screenPosition);
        }

        public void DestroyWidgets()
        {
            // FindAll returns a new list, so DestroyWidget can remove entries from _widgetsList
            // during the loop. Permanent widgets stay.
            foreach (var widget in _widgetsList.FindAll(widget => !widget.IsPermanent))
            {
                DestroyWidget(widget.Uid, widget.WidgetType);
            }
        }

        public void Clear()
        {
            // Removes every widget, permanent ones included, iterating over a copy of the list.
            foreach (var widget in _widgetsList.ToList())
            {
                DestroyWidget(widget.Uid, widget.WidgetType);
            }

            _widgetsList.Clear();
        }

        /// <summary>
        /// Returns a new list of widgets of the given type, skipping null entries.
        /// </summary>
        public List<ExpeditionWidget> GetWidgetsOfType(WidgetType type) => this._widgetsList.Where(a => a != null && a.WidgetType == type).ToList();
    }
}
