/*
 * Two-page tutorial overlay that highlights the world screen's air balloon widget. SetPage1 and
 * SetPage2 switch the visible page and move the highlight ring over the balloon, showing the world
 * screen if needed. A single click callback registered with SetOnClick is used up by the next
 * OnClick.
 */
using System;
using Weldavo.Core.Helpers;
using Events.UIEvents;
using Events.UIEvents.Town;
using Garrorex.UI;
using UI.HighlightUI;
using UI.WorldScreen;
using UnityEngine;

namespace UI.AirBalloonTutorialUI
{
    public class AirBalloonTutorialUI : WindowUIBase, IAlwaysVisibleUI
    {
        public GameObject Page1;
        public GameObject Page2;
        public GameObject Selector;
        public UIHighlighter Highlighter;
        public HighlightOperatorBehaviour HighlightOperator;
        public Transform HighlighterRoot;
        private Action _callback;

        public void SetOnClick(Action callback)
        {
            _callback = callback;
        }

        [UIAction]
        public void OnClick()
        {
            // The field is cleared before invoking, so each registered callback runs at most once,
            // and a callback that registers a new one keeps it.
            var callback = _callback;
            _callback = null;
            callback?.Invoke();
        }

        public void SetPage1()
        {
            Page1.SetActive(true);
            Page2.SetActive(false);
            ToAirBalloonPosition();
        }

        public void SetPage2()
        {
            Page1.SetActive(false);
            Page2.SetActive(true);
            ToAirBalloonPosition();
        }

        private void ToAirBalloonPosition()
        {
            var worldScreenUI = WorldScreenUI.InitializeAndShow(GameSession);
            
            var position = worldScreenUI.AirBalloonWidget.GetVisualPivot().position;
            // The highlight root takes the balloon's x and y with z forced to 0.
            HighlighterRoot.position = ((Vector3)position).WithZ(0);
            // Ring size is the balloon binding's local x scale times 2.1, times this window's
            // scale; scale 1 and GetScale 1 give 2.1.
            var scale = worldScreenUI.AirBalloonDynamicTransformBehaviour.GetCurrentBinding().TransformData.LocalScale
                .x * 2.1f;
                
            HighlightOperator.Draw(scale * GetScale());
        }

        /// <summary>
        /// The Selector is hidden here too, and neither SetPage method turns it back on.
        /// </summary>
        public void HidePages()
        {
            Page1.SetActive(false);
            Page2.SetActive(false);
            Selector.SetActive(false);
        }
    }
}
