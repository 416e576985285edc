// Stand-in for TextMesh Pro (TMPro): text components keep their text, color, font and size and draw nothing;
// TMP_InputField keeps its text and raises its UnityEvents.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public Material fontMaterial { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }

        private string _text = "";

        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();

        public string text
        {
            get => _text;
            set
            {
                var v = value ?? "";
                if (_text == v) return;
                _text = v;
                onValueChanged.Invoke(_text);
            }
        }

        /// <summary>Gives the field the focus: it becomes the selected object and raises onSelect.</summary>
        public void ActivateInputField()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
            onSelect.Invoke(_text);
        }
    }
}
