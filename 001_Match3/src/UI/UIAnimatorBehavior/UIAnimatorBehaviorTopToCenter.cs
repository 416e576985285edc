/*
 * Animator behaviour asset, made from the asset menu, that moves a UI element from the canvas's
 * top position to its centre, using base helpers.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    [CreateAssetMenu (menuName = "SYTAREX/UIAnimatorBehavior/TopToCenter", fileName = "TopToCenter")]
    public class UIAnimatorBehaviorTopToCenter : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom (Canvas canvas)
        {
            return GetTop (canvas);
        }

        protected override Vector2 GetTo (Canvas canvas)
        {
            return GetCenter (canvas);
        }
    }
}
