/*
 * On each enable, copies the Breathing flag into the animator's Breathing bool parameter, and
 * skips this when no animator is assigned.
 */
using UnityEngine;

namespace UI.Core.Components.Buttons
{
    public class AnimatorModule : MonoBehaviour
    {
        private static readonly int BREATHING = Animator.StringToHash("Breathing");

        public Animator Animator;

        public bool Breathing;

        private void OnEnable()
        {
            if (Animator != null)
            {
                Animator.SetBool(BREATHING, Breathing);
            }
        }
    }
}
