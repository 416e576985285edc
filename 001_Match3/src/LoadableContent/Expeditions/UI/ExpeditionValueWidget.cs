/*
 * Shows one expedition value (count, max, percent and readiness) through a text, a progress bar, a
 * count badge and an add button. Initialize has to be called first. It stores the click callbacks,
 * subscribes to OnValueChanged and draws the value once. When Timer is set, it also polls GetCount
 * every frame and redraws when the number differs from the last one seen. OnDestroy removes the
 * subscription and disposes the polling. UpdateView is virtual, and it skips any visual whose
 * reference is unset.
 */
#region

using System;
using DG.Tweening;
using LoadableContent.Expeditions.Resources;
using TMPro;
using UI;
using UI.Components.Module;
using UI.Widgets;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionValueWidget : WidgetPanel
    {
        public TextMeshProUGUI PercentText;
        public TextMeshProUGUI Count;
        public GameObject CountObject;
        public Slider ProgressBar;
        public GameObject AddButton;

        /// <summary>
        /// When set, the count text and CountObject are shown only while the count is above zero.
        /// </summary>
        public bool DisableCount = true;

        /// <summary>
        /// When false, UpdateView hides the progress bar entirely and DisableProgressBar has no
        /// effect.
        /// </summary>
        public bool UseProgressBar = true;
        public bool DisableProgressBar = true;
        /// <summary>
        /// UpdateView reads this only when DisableAddButton is set. The button then shows only if
        /// this is true and the count is zero.
        /// </summary>
        public bool UseAddButton = true;
        public bool DisableAddButton;

        /// <summary>
        /// When true, Initialize also re-checks GetCount every frame. Deinitialize disposes that
        /// subscription only while this is still true.
        /// </summary>
        public bool Timer;
        private IExpeditionValue _value;
        private IDisposable _timer;
        private Action _onClick;
        /// <summary>
        /// Last count seen by the per-frame poll. It starts at 0, so the first frame with a nonzero
        /// count causes a redraw.
        /// </summary>
        private int _valueInt;
        private Action _onAddClick;

        public void Initialize(IExpeditionValue value, Action onClick, Action onAddClick = null)
        {
            _onAddClick = onAddClick;
            _onClick = onClick;
            _value = value;
            _value.OnValueChanged += ValueOnValueChanged;
            UpdateView(_value);
            if (Timer)
            {
                // EveryUpdate emits once per frame; the subscription is kept in _timer so
                // Deinitialize can dispose it.
                _timer = (Observable.EveryUpdate()).Subscribe(l =>
                {
                    var ints = value.GetCount();
                    if (_valueInt != ints)
                    {
                        UpdateView(_value);
                        _valueInt = ints;
                    }

                    _valueInt = ints;
                });
            }
        }

        private void Deinitialize()
        {
            if (_value != null)
            {
                _value.OnValueChanged -=
                    ValueOnValueChanged;
            }

            if (Timer)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        protected void OnDestroy()
        {
            Deinitialize();
        }

        protected virtual void ValueOnValueChanged(IExpeditionValue expeditionValue, int delta)
        {
            UpdateView(expeditionValue);
        }

        protected virtual void UpdateView(IExpeditionValue value)
        {
            var count = value.GetCount();
            var max = value.GetMax();
            // Shows a ratio until the max is reached: count 3 of max 10 gives "3/10", while 10 or
            // 12 of max 10 gives just "10" or "12".
            if (PercentText != null)
                PercentText.text = count >= max ? count.ToString() : $"{count}/{max}";
            if (ProgressBar != null)
            {
                if (UseProgressBar)
                {
                    // Clamp01 keeps the bar in 0..1, so a percent of 1.4 fills it to 1.
                    ProgressBar.value = Mathf.Clamp01(_value.GetPercent());

                    if (DisableProgressBar)
                        ProgressBar.gameObject.SetActive(!value.IsReady());
                }
                else
                    ProgressBar.gameObject.SetActive(false);
            }

            if (Count != null)
                Count.text = count.ToString();

            if (DisableAddButton)
            {
                if(AddButton != null)
                    AddButton.gameObject.SetActive(UseAddButton && count == 0);
            }

            if (DisableCount)
            {
                if (Count != null)
                {
                    Count.gameObject.SetActive(count > 0);
                    if (CountObject != null)
                        CountObject.gameObject.SetActive(count > 0);
                }
            }
        }

        [UIAction]
        public void OnClick()
        {
            _onClick?.Invoke();
        }

        [UIAction]
        public void OnAddClick()
        {
            if(_onAddClick == null)
                _onClick?.Invoke();
            else
                _onAddClick?.Invoke();
        }
    }
}
