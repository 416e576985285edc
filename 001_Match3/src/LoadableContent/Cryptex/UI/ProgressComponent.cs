/*
 * Drives a slider from a progress fraction scaled by the slider's maximum. Example: 0.4 with
 * maxValue 100 sets 40. A positive duration tweens there and kills any running tween first, while
 * zero sets the value at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Cryptex.UI
{
    public class ProgressComponent : MonoBehaviour
    {
        public Slider Slider;

        private Sequence _sequence;

        public void Set(float progress, float duration = 0.0f)
        {
            if (duration > 0)
            {
                _sequence?.Kill();
                _sequence = DOTween.Sequence();
                _sequence.Append(DOTween.To(() => Slider.value, value => Slider.value = value, progress * Slider.maxValue, duration))
                    .AppendCallback(OnComplete);
            }
            else
            {
                Slider.value = progress * Slider.maxValue;
            }
        }

        /// <summary>
        /// Drops the finished sequence so later calls do not kill a completed tween.
        /// </summary>
        public void OnComplete()
        {
            _sequence = null;
        }
    }
}
