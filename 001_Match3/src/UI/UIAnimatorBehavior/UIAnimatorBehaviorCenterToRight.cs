/*
 * Slides a panel from the center to 110% of the canvas width to the right, moving it off-screen.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    /// <summary>
    /// Lets this behavior be created as an asset from the editor's Create menu.
    /// </summary>
    [CreateAssetMenu(menuName = "SYTAREX/UIAnimatorBehavior/CenterToRight", fileName = "CenterToRight")]
    public class UIAnimatorBehaviorCenterToRight : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom(Canvas canvas)
        {
            return GetCenter(canvas);
        }

        protected override Vector2 GetTo(Canvas canvas)
        {
            return GetRight(canvas);
        }
    }
}
