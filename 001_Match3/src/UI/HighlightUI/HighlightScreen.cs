using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.Managers.LocaleManager;
using Garrorex.UI;
using UniRx;
using UnityEngine;

namespace UI.HighlightUI
{
    // A tutorial screen that lifts one object (a town widget) above a veil and shows a hint bubble beside it,
    // until the one who opened it destroys it.
    public class HighlightScreen : ScreenUIBase, IAlwaysVisibleUI, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public TextComponentProxy Text;

        public HighlightScreen Initialize(GameObject target, string textKey)
        {
            Initialize();

            Selector.gameObject.SetActive(false);
            Text.text = LocaleManager.Instance.Localize(textKey);

            Observable.Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe(l =>
                {
                    if (this == null || target == null) return;
                    Selector.gameObject.SetActive(true);
                    UiHighlighter.Highlight(target);
                    Selector.position = target.transform.position;
                });
            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UiHighlighter.Release();
        }
    }
}
