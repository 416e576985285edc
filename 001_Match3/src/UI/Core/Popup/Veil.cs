/*
 * Dark backdrop behind a popup whose image color moves between its authored color and clear. Awake
 * caches the authored color as the shown color, and each enable makes the button non-interactable
 * for 0.4 s. Show and Hide either set the color at once and fire the callback, or tween it over
 * 0.15 s and append the callback.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Core.Popup
{
    public class Veil : MonoBehaviour
    {
        public Button Button;
        public Image Image;

        private Color _color;

        private void Awake()
        {
            // Awake must read the color before any Hide, because Hide overwrites the image color
            // with clear.
            _color = Image.color;
        }

        private void OnEnable()
        {
            StartCoroutine(Delay());
        }
        
        private IEnumerator Delay()
        {
            Button.interactable = false;
            yield return new WaitForSeconds(0.4f);
            Button.interactable = true;
        }

        public void Show(bool instant, TweenCallback callback)
        {
            if (instant)
            {
                Image.color = _color;
                callback?.Invoke();
            }
            else
            {
                UIHelper.TweenUIElementColor(Image, _color, 0.15f).AppendCallback(callback);
            }
        }

        public void Hide(bool instant, TweenCallback callback)
        {
            if (instant)
            {
                Image.color = Color.clear;
                callback?.Invoke();
            }
            else
            {
                UIHelper.TweenUIElementColor(Image, Color.clear, 0.15f).AppendCallback(callback);
            }
        }
    }
}
