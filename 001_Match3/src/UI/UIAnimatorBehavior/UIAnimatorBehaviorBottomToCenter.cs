/*
 * Slides a panel up from one scaled screen height below into the center at (0,0).
 */
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    /// <summary>
    /// Lets this behavior be created as an asset from the editor's Create menu.
    /// </summary>
    [CreateAssetMenu(menuName = "SYTAREX/UIAnimatorBehavior/BottomToCenter", fileName = "BottomToCenter")]
    public class UIAnimatorBehaviorBottomToCenter : UIAnimatorBehaviorBase
    {
        protected override Vector2 GetFrom(Canvas canvas)
        {
            return GetBottom(canvas);
        }

        protected override Vector2 GetTo(Canvas canvas)
        {
            return GetCenter(canvas);
        }
    }
}
