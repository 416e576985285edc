/*
 * A dim backdrop button. The component holds the target tint, and the proxy fades the button Image
 * between clear and that tint over 0.15 seconds or sets it instantly. The proxy stores the Image's
 * colour on init and restores it on deinit. On every enable it blocks interaction for 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.DarkVeilUI
{
    public class DarkVeilComponent : ButtonComponent
    {
        /// <summary>
        /// Default tint is black at half opacity (alpha 0.5).
        /// </summary>
        public Color Color = new Color(0, 0, 0, .5f);
    }

    public class DarkVeilComponentProxy : ButtonComponentProxyBase<DarkVeilComponent>
    {
        private Color _color;

        protected override void OnInitInstance()
        {
            base.OnInitInstance();
            // Stored so OnDeinitInstance can put back the colour that Show and Hide overwrite.
            _color = Component.Image.Get<Image>().color;
        }

        protected override void OnDeinitInstance()
        {
            Component.Image.Get<Image>().color = _color;
            base.OnDeinitInstance();
        }

        /// <summary>
        /// Snaps to fully clear first, so the fade always starts from transparent, then tweens to
        /// Component.Color in 0.15 seconds.
        /// </summary>
        public void Show()
        {
            var img = Component.Image.Get<Image>();
            img.color = Color.clear;

            UIHelper.TweenUIElementColor(img, Component.Color, .15f);
        }
        public void InstantShow()
        {
            var img = Component.Image.Get<Image>();
            img.color = Component.Color;
        }

        /// <summary>
        /// The callback is appended to the tween that UIHelper returns, so it runs once the 0.15
        /// second fade to clear has played.
        /// </summary>
        public void Hide(DG.Tweening.TweenCallback callback = null)
        {
            var img = Component.Image.Get<Image>();
            UIHelper.TweenUIElementColor(img, Color.clear, .15f).AppendCallback(callback);
        }
        public void InstantHide()
        {
            var img = Component.Image.Get<Image>();
            img.color = Color.clear;
        }

        /// <summary>
        /// Each enable starts a new delay, so clicks are refused for 0.4 seconds after every
        /// activation.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(Delay());
        }

        IEnumerator Delay()
        {
            SetInteractable(false);
            yield return new WaitForSeconds(.4f);
            SetInteractable(true);
        }

    }
}
