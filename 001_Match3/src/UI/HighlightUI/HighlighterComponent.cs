using DG.Tweening;
using UnityEngine;

namespace UI.HighlightUI
{
    /// The highlight's veil as a whole: shown over the screen while a tutorial step points at something, faded out
    /// and switched off when the step is done.
    public class HighlighterComponent : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public float FadeDuration = 0.2f;

        public void Show()
        {
            gameObject.SetActive(true);
            if (CanvasGroup != null)
            {
                CanvasGroup.DOKill();
                CanvasGroup.alpha = 1f;
            }
        }

        public void Hide()
        {
            if (CanvasGroup == null || !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
                return;
            }

            CanvasGroup.DOKill();
            CanvasGroup.DOFade(0f, FadeDuration).OnComplete(() => gameObject.SetActive(false));
        }
    }
}
