/*
 * Fires the named trigger on the first Animator found on the chip or its children, and does
 * nothing when there is none.
 */
using UnityEngine;

namespace Match3
{
    public static class AnimationHelper
    {
        public static void SetAnimationTrigger(GameObject chip, string name)
        {
            var animator = chip.GetComponentInChildren<Animator>();
            
            if (animator == null) return;
            
            animator.SetTrigger(name);
        }
    }
}
