/*
 * Inspector test helper: its Test button does nothing outside play mode and otherwise forwards to
 * the level-goals test component.
 */
using UI.ExitLevelUI.SelectLevelUI;
using UI.Modules.LevelGoals;
using UnityEngine;
using Sirenix.OdinInspector;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class SelectLevelUITest : MonoBehaviour
    {
        public SelectLevelUI View;
        public LevelsViewData Data;
        public LevelGoalsViewComponentProxyTest LevelGoalsTest;

        [Button]
        public void Test()
        {
            if (!Application.isPlaying)
                return;
            LevelGoalsTest.Test();
        }
    }
}
