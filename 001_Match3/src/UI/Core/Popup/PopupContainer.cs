/*
 * Holds the scene references a Popup reads, namely the raycaster, veil, root and animators, and
 * relays clicks. The two handler methods invoke OnVeilClick and OnCloseClick and do nothing when
 * no listener is attached.
 */
using System;
using UnityEngine;

namespace UI.Core.Popup
{
    public class PopupContainer : MonoBehaviour
    {
        public GuiGraphicRaycaster Raycaster;
        public Veil Veil;
        public RectTransform Root;
        public PopupAnimators Animators;
        
        public Action OnVeilClick;
        public Action OnCloseClick;
        
        public void OnVeilClickHandler()
        {
            OnVeilClick?.Invoke();
        }
        
        public void OnCloseClickHandler()
        {
            OnCloseClick?.Invoke();
        }
    }
}
