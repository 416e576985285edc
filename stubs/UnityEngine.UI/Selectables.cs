// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle and ToggleGroup, Slider,
// InputField and ScrollRect. Their events are real UnityEvents (a test invokes onClick; setting isOn raises
// onValueChanged and switches the group's other toggles off); a Slider clamps its value; a ScrollRect keeps its
// normalized position. Nothing is drawn and no input is read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Animator animator => GetComponent<Animator>();
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get => _isOn; set => Set(value, true); }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group?.Unregister(this);
                _group = value;
                if (_group == null || !IsActive()) return;
                _group.Register(this);
                if (_isOn) _group.NotifyToggleOn(this, true);
            }
        }

        /// <summary>As the engine: in a group that may not be all off, the last toggle on stays on.</summary>
        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value) return;
            _isOn = value;
            if (_group != null && _group.isActiveAndEnabled && IsActive()
                && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
            {
                _isOn = true;
                _group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(_isOn);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _group?.Register(this);
        }

        protected override void OnDisable()
        {
            _group?.Unregister(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) => _toggles.Remove(toggle);
        internal bool AnyTogglesOn() => _toggles.Any(t => t.isOn);

        /// <summary>Switches the group's other toggles off when one is switched on.</summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var other in _toggles.ToList())
                if (other != toggle) other.Set(false, sendCallback);
        }

        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);

        public void SetAllTogglesOff()
        {
            var allowed = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var toggle in _toggles.ToList()) toggle.isOn = false;
            allowSwitchOff = allowed;
        }
    }

    public class Slider : Selectable
    {
        private float _value;
        private float _maxValue = 1f;

        /// <summary>Kept between 0 (the minimum) and maxValue.</summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, 0f, _maxValue); }

        public float maxValue
        {
            get => _maxValue;
            set { _maxValue = value; this.value = _value; }
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        /// <summary>0..1 on each axis; kept as given (the stand-in moves no content).</summary>
        public Vector2 normalizedPosition { get; set; }

        public float horizontalNormalizedPosition
        {
            get => normalizedPosition.x;
            set => normalizedPosition = new Vector2(value, normalizedPosition.y);
        }

        /// <summary>The stand-in's scroll view does not move by itself, so there is no movement to stop.</summary>
        public void StopMovement() { }

        /// <summary>Dragging moves nothing in the stand-in.</summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }
}
