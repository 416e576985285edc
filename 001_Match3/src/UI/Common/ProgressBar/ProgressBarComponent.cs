/*
 * Sets an image's horizontal size between Min and Max by a progress fraction: Min 0, Max 200 and
 * progress 0.25 give 50. Mathf.Lerp clamps progress to 0–1. Nothing, not even Progress, changes
 * while Image is unset, and OnValidate reapplies the inspector value.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.ProgressBar
{
    public class ProgressBarComponent : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public Image Image;
        public float Min;
        public float Max;
        [Range(0f, 1f)] public float Progress = 1;

        private void OnValidate()
        {
            SetProgress(Progress);
        }

        public void SetProgress(float progress)
        {
            if (Image == null) return;
            
            Progress = progress;
            float y = Mathf.Lerp(Min, Max, progress);
            Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, y);
        }

        public void SetText(string text)
        {
            Text.text = text;
        }
    }
}
