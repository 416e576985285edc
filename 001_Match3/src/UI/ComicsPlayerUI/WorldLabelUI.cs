/*
 * Short-lived world title label. Initialize sets an atlas icon and a localized title. The window
 * closes itself through a two-second Timeout after tweening in, and the completion callback fires
 * once after the window has closed.
 */
using System;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine;

namespace UI.ComicsPlayerUI
{
    public class WorldLabelUI : WindowUIBase
    {
        public ImageView Icon;
        public LocalizedTextModule LabelLocalizer;
        private Action _onComplete;
        private Coroutine _timer;

        public WindowUIBase Initialize(string iconId, int worldNum, Action onComplete)
        {
            _onComplete = onComplete;
            Icon.SetImageFromAtlas($"WorldLabel_{iconId}");
            var rt = Icon.GetComponent<RectTransform>();
            var rect = Icon.Image.sprite.rect.size;
            var pivot = Icon.Image.sprite.pivot;
            // Turns the sprite's pixel pivot into the normalized pivot a RectTransform uses; a
            // pivot of (64, 32) on a 128 by 64 sprite gives (0.5, 0.5).
            var newPivot = new Vector2(pivot.x / rect.x, pivot.y / rect.y);
            rt.pivot = newPivot;
            // worldNum is zero-based, so world 0 is shown as 1.
            LabelLocalizer.UpdateKey("comic.title", worldNum + 1);
            return base.Initialize();
        }

        public override void TweenIn()
        {
            base.TweenIn();
            _timer = StartCoroutine(Timeout(2f, () =>
                                               {
                                                   Close();
                                                   _timer = null;
                                               }));
        }

        public override void Close()
        {
            base.Close();
            // Stops the timer when the window closes early, so the timeout does not call Close
            // again.
            if (_timer != null)
            {
                StopCoroutine(_timer);
                _timer = null;
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The callback is cleared after it runs, so each Initialize fires it at most once.
            _onComplete?.Invoke();
            _onComplete = null;
        }
    }
}
