using System;
using System.Collections.Generic;
using Match3;
using TMPro;
using UnityEngine;
using Welrafen.MCMU.Managers.LocaleManager;

namespace UI
{
    /// <summary>
    /// The match-3 tutorial's overlay: the step's text in the bubble placed on the side the step names, and the
    /// highlight of the level's tasks, the accumulated bomb or the spoon when the step asks for it.
    /// </summary>
    public class TutorialUI : UiBase
    {
        [Serializable]
        public class TextBubble
        {
            public Direction Position;
            public GameObject Root;
            public TextMeshProUGUI Text;
        }

        public List<TextBubble> Bubbles = new List<TextBubble>();

        public GameObject TasksHighlight;
        public GameObject AccumulatedBombHighlight;
        public GameObject SpoonHighlight;

        public void Init()
        {
            SetupScreen();
            HideBubbles();
            ResetHighlight();
        }

        [UIAction]
        public void OnClick()
        {
            M3Core.Instance.TutorialManager.OnUIClicked();
        }

        public void Show(Direction textPos, string text, TutorialStep step)
        {
            HideBubbles();

            var bubble = Bubbles.Find(b => b.Position == textPos) ?? (Bubbles.Count > 0 ? Bubbles[0] : null);
            if (bubble == null)
            {
                Debug.LogWarningFormat("{0} has no text bubble for {1}", name, textPos);
            }
            else
            {
                bubble.Text.text = LocaleManager.Instance.Localize(text);
                bubble.Root.SetActive(true);
            }

            Show();
        }

        public override void Hide()
        {
            HideBubbles();
            base.Hide();
        }

        public void HighlightTasks()
        {
            SetHighlight(TasksHighlight);
        }

        public void HighlightAccumulatedBomb()
        {
            SetHighlight(AccumulatedBombHighlight);
        }

        public void HighlightSpoon()
        {
            SetHighlight(SpoonHighlight);
        }

        public void ResetHighlight()
        {
            SetHighlight(null);
        }

        private void SetHighlight(GameObject highlight)
        {
            foreach (var go in new[] { TasksHighlight, AccumulatedBombHighlight, SpoonHighlight })
            {
                if (go != null)
                {
                    go.SetActive(go == highlight);
                }
            }
        }

        private void HideBubbles()
        {
            foreach (var bubble in Bubbles)
            {
                if (bubble.Root != null)
                {
                    bubble.Root.SetActive(false);
                }
            }
        }
    }
}
