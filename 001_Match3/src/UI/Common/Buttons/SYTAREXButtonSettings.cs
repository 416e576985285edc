/*
 * Fires the "Released" trigger on the assigned Animator when a pointer press on this object is
 * released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Common.Buttons
{
    public class SYTAREXButtonSettings : MonoBehaviour, IPointerUpHandler
    {
        public Animator Animator;

        public void OnPointerUp(PointerEventData eventData)
        {
            Animator.SetTrigger("Released");
        }
    }
}
