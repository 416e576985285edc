/*
 * Slides a panel from the center up to one scaled screen height above, moving it off-screen.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    /// <summary>
    /// Lets this behavior be created as an asset from the editor's Create menu.
    /// </summary>
    [CreateAssetMenu(menuName = "SYTAREX/UIAnimatorBehavior/CenterToTop", fileName = "CenterToTop")]
    public class UIAnimatorBehaviorCenterToTop : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom(Canvas canvas)
        {
            return GetCenter(canvas);
        }

        protected override Vector2 GetTo(Canvas canvas)
        {
            return GetTop(canvas);
        }
    }
}
