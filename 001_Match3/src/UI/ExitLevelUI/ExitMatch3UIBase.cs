/*
 * Base for match3 exit windows that pauses the game while shown. After TweenIn the time scale is
 * set to zero through the tween-in handler, and Close sets it back to one. Initialize also hides
 * the lives icon when the level was started with infinite lives.
 */
using UI.Core.State;
using UnityEngine;

namespace UI.ExitLevelUI
{
    public class ExitMatch3UIBase : WindowUIBase
    {
        public GameObject LivesIcon;

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            UpdateLivesIconsActivity();
            return this;
        }

        private void UpdateLivesIconsActivity()
        {
            if (LivesIcon == null)
                return;
            bool hasInfiniteLives = Match3.M3Core.Instance.Match3Context.IsLevelStartedWithInfiniteLives();
            LivesIcon.SetActive(!hasInfiniteLives);
        }

        public override void TweenIn()
        {
            base.TweenIn();
            // Plain assignment replaces any earlier onTweenedIn handler with the freeze.
            onTweenedIn = FreezeTimeScale;
        }

        public override void Close()
        {
            base.Close();
            RestoreTimeScale();
        }

        private static void FreezeTimeScale()
        {
            Time.timeScale = 0.0f;
        }
        
        private static void RestoreTimeScale()
        {
            // Sets 1 regardless of the scale that was active before the freeze.
            Time.timeScale = 1.0f;
        }
    }
}
