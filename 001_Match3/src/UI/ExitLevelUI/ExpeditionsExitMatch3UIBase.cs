/*
 * Expedition version of the match3 exit base. It freezes the time scale once the popup has tweened
 * in and restores it to one on Close. Initialize also shows either an infinity icon or the lives
 * count, depending on whether the level started with infinite lives.
 */
using LoadableContent.Expeditions;
using UI.Core.Popup;
using UnityEngine;

namespace UI.ExitLevelUI
{
    public class ExpeditionsExitMatch3UIBase : ExpeditionsPopup
    {
        public GameObject InfinityIcon;
        public GameObject CountText;
        public void Initialize(ExpeditionModel model)
        {
            base.Initialize(model);
            UpdateLivesIconsActivity();
        }

        private void UpdateLivesIconsActivity()
        {
            // Only InfinityIcon is checked for null, so CountText must be assigned whenever
            // InfinityIcon is.
            if (InfinityIcon == null)
                return;
            bool hasInfiniteLives = Match3.M3Core.Instance.Match3Context.IsLevelStartedWithInfiniteLives();
            InfinityIcon.SetActive(hasInfiniteLives);
            CountText.SetActive(!hasInfiniteLives);
        }

        public override void TweenIn()
        {
            base.TweenIn();
            OnTweenIn = FreezeTimeScale;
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
            Time.timeScale = 1.0f;
        }
    }
}
