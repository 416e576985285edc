using System;
using System.Collections.Generic;
using Garrorex.UI;
using UI;
using UnityEngine;

namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// The puzzle scene's tutorial: one page of text at a time over the scene, the HUD element the page speaks of
    /// lifted above the veil, and a tap that goes on to the next step when the page waits for one.
    /// </summary>
    public class PuzzleCNYSceneTutorialUI : ScreenUIBase, IAlwaysVisibleUI, IExitGameBlocker
    {
        public GameObject Page1;
        public GameObject Page2;
        public GameObject Page3;
        public GameObject Page4;
        public GameObject Page5;
        public GameObject Page6;
        public GameObject PageFinal;
        public UIHighlighter Highlighter;

        private Action _callback;

        private IEnumerable<GameObject> Pages => new[] { Page1, Page2, Page3, Page4, Page5, Page6, PageFinal };

        public override void Initialize()
        {
            base.Initialize();
            SetPage(null);
        }

        /// <summary> Shows this page alone; the tap callback of the page before is dropped </summary>
        public void SetPage(GameObject page)
        {
            _callback = null;
            foreach (var p in Pages)
            {
                if (p != null)
                {
                    p.SetActive(p == page);
                }
            }
        }

        public void SetCallback(Action callback)
        {
            _callback = callback;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (Highlighter != null)
            {
                Highlighter.Release();
            }
        }

        [UIAction]
        public void OnClick()
        {
            var callback = _callback;
            _callback = null;
            callback?.Invoke();
        }
    }
}
