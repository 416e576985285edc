/*
 * Inspector test harness. Its Odin buttons drive the HUD's current story map view directly: set it
 * up for a level, clear it, or play its show and hide tweens with the configured Duration and
 * Ease.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UI.Stories;
using UnityEngine;

namespace UI.Stories.LoadingUI
{
    public class StoriesHUDUITest : MonoBehaviour
    {
        public StoriesHUDUI View;
        public StoryConfig Config;
        
        public int Level = 1;
        public int FromLevel = 1;
        
        public float Duration;
        public Ease Ease;
        
        [Button]
        public void Test()
        {
            // The fetched map is not used below.
            StoryConfig.Map mapController = Config.GetMap(Level);
            
            var mapView = View.MapController.Current;
            // The map view animates progress from FromLevel to Level. The third argument is passed
            // as null here.
            mapView.SetFromLevel(FromLevel, Level, null);
            mapView.SetItems(Level);
            mapView.SetGifts(Level);
        }
        
        [Button]
        public void Clear()
        {
            View.MapController.Clear();
        }
        
        [Button]
        public void AnimateShow()
        {
            View.MapController.Current.AnimateShow(Duration, Ease);
        }
        
        [Button]
        public void AnimateHide()
        {
            View.MapController.Current.AnimateHide(Duration, Ease);
        }
    }
}
