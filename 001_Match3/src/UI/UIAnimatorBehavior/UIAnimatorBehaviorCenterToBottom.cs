/*
 * Slides a panel down from the center (0,0) to one scaled screen height below, moving it
 * off-screen.
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    /// <summary>
    /// Lets this behavior be created as an asset from the editor's Create menu.
    /// </summary>
    [CreateAssetMenu(menuName = "SYTAREX/UIAnimatorBehavior/CenterToBottom", fileName = "CenterToBottom")]
    public class UIAnimatorBehaviorCenterToBottom : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom(Canvas canvas)
        {
            return GetCenter(canvas);
        }

        protected override Vector2 GetTo(Canvas canvas)
        {
            return GetBottom(canvas);
        }
    }
}
