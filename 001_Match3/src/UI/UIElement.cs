/*
 * Base class for UI components that sit on a RectTransform. Show and Hide switch the game object's
 * active state and then call the overridable OnShow and OnHide hooks. The IfNeed variants skip the
 * call when the element is already in the target state. OnDestroy is forwarded to the overridable
 * OnDoDestroy.
 */
using UnityEngine;

namespace UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIElement : MonoBehaviour
    {
        private RectTransform _rectTransform;

        public RectTransform RectTransform
        {
            get
            {
                // The RectTransform is looked up once and then cached. RequireComponent guarantees
                // that the component exists.
                _rectTransform = _rectTransform == null ? GetComponent<RectTransform>() : _rectTransform;
                return _rectTransform;
            }
        }
        
        public void HideIfNeed()
        {
            if (IsShowed())
            {
                Hide();
            }
        }

        public void ShowIfNeed()
        {
            if (!IsShowed())
            {
                Show();
            }
        }

        /// <summary>
        /// The hook runs after the active state changes. Calling Hide on an element that is already
        /// hidden still runs OnHide.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            OnHide();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        public bool IsShowed()
        {
            // Uses activeSelf, so an element whose own object is active still reads as shown when
            // a parent is inactive.
            return gameObject.activeSelf;
        }
        
        private void OnDestroy()
        {
            OnDoDestroy();
        }
        
        protected virtual void OnDoDestroy()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnShow()
        {
        }
    }
}
