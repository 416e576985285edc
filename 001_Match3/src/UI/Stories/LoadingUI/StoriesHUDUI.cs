/*
 * Heads-up display for the stories map. It shows a count/max progress label and holds the story
 * map controller and dark veil for other code. Its exit action loads the town scene.
 */
using LoadableContent.Core;
using Match3;
using Sirenix.OdinInspector;
using Stories.Map;
using UI.DarkVeilUI;
using UI.TownMainUI;
using UI.Widgets;
using UnityEngine;
using Utils;

namespace UI.Stories.LoadingUI
{
    public class StoriesHUDUI : HUDUIBase
    {
        public DarkVeilComponentProxy DarkVeil;
        
        public StoryMapController MapController;
        
        public TMPro.TextMeshProUGUI ProgressText;
        public CanvasGroup ProgressCanvasGroup;

        public void SetProgress(int count, int max)
        {
            // SetProgress(3, 10) shows "3/10". No check keeps count below max.
            ProgressText.text = $"{count}/{max}";
        }

        [UIAction]
        public void OnExitClick()
        {
            // Returns to town by handing the session state machine a loader state for the town
            // scene.
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession),
                "TownScene", true));
        }

        /// <summary>
        /// No reward type has a fly target on this HUD, so callers always get null here.
        /// </summary>
        public override Transform GetTargetTransformByItemType(Welrafen.MCMU.GD.RewardType type, string id)
        {
            return null;
        }
    }
}
