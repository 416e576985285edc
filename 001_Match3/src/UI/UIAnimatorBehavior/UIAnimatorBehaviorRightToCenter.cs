/*
 * Animator behaviour asset, made from the asset menu, that moves a UI element from the canvas's
 * right position to its centre, using the base class helpers.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    [CreateAssetMenu (menuName = "SYTAREX/UIAnimatorBehavior/RightToCenter", fileName = "RightToCenter")]
    public class UIAnimatorBehaviorRightToCenter : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom (Canvas canvas)
        {
            return GetRight (canvas);
        }

        protected override Vector2 GetTo (Canvas canvas)
        {
            return GetCenter (canvas);
        }
    }
}
