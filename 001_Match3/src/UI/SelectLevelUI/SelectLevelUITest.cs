/*
 * An inspector test hook whose Test button, only in play mode, runs the Test method of the
 * attached level goals view test component.
 */
using UI.Modules.LevelGoals;
using UnityEngine;
using Sirenix.OdinInspector;
using UI.ExitLevelUI.SelectLevelUI;

namespace UI.SelectLevelUI
{
    public class SelectLevelUITest : MonoBehaviour
    {
        public SelectLevelUI View;
        public LevelsViewData Data;
        
        public LevelGoalsViewComponentProxyTest LevelGoalsTest;

        [Button]
        public void Test()
        {
            if(!Application.isPlaying)
                return;
            
            LevelGoalsTest.Test();
        }
    }
}
