/*
 * Animator behaviour asset, made from the asset menu, that moves a UI element from the canvas's
 * left position to its centre, using the base class helpers.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    [CreateAssetMenu (menuName = "SYTAREX/UIAnimatorBehavior/LeftToCenter", fileName = "LeftToCenter")]
    public class UIAnimatorBehaviorLeftToCenter : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom (Canvas canvas)
        {
            return GetLeft (canvas);
        }

        protected override Vector2 GetTo (Canvas canvas)
        {
            return GetCenter (canvas);
        }
    }
}
