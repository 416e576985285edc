/*
 * Slider wrapper that takes progress from 0 to 1 and scales it by the slider's maxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI.Cryptex.Progress
{
    public class ProgressComponent : MonoBehaviour
    {
        public Slider Slider;
        Sequence _sequence;

        public void Set(float progress)
        {
            // For example, 0.5 with maxValue 100 sets the slider to 50.
            Slider.value = progress * Slider.maxValue;
        }

        public void Set(float progress, float duration)
        {
            // Killing the running sequence stops two tweens from writing to the slider at once.
            _sequence?.Kill();

            _sequence = DOTween.Sequence();
            _sequence
                .Append(DOTween.To(() => Slider.value, value => Slider.value = value, progress * Slider.maxValue, duration))
                .AppendCallback(OnComplete);
        }

        public void OnComplete()
        {
            _sequence = null;
        }
    }
}
