using DG.Tweening;
using UnityEngine;
using Weldavo.Core.ComponentProxy.Common.Text;

namespace UI.Components.Tooltip
{
    // A bubble with one localized line; pops in on Show and shrinks away on Hide.
    public class TooltipBase : MonoBehaviour
    {
        private const float TWEEN_DURATION = 0.2f;

        public LocalizedTextModule Text;

        private Tween _tween;

        public bool IsShown { get; private set; }

        public void Initialize(string key, params object[] args)
        {
            if (Text != null)
            {
                Text.UpdateKey(key, args);
            }
        }

        public void Show()
        {
            _tween?.Kill();
            IsShown = true;
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            _tween = transform.DOScale(Vector3.one, TWEEN_DURATION);
        }

        public void Hide(bool animated)
        {
            _tween?.Kill();
            IsShown = false;
            if (!animated)
            {
                gameObject.SetActive(false);
                return;
            }
            _tween = transform.DOScale(Vector3.zero, TWEEN_DURATION).OnComplete(() => gameObject.SetActive(false));
        }
    }
}
