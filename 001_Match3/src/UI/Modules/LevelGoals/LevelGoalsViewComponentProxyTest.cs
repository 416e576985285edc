using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Modules.LevelGoals
{
    public class LevelGoalsViewComponentProxyTest : MonoBehaviour
    {
        public LevelGoalsViewComponentProxy View;
        public List<LevelGoalModel> Data = new List<LevelGoalModel>();

        [Button]
        public void Test()
        {
            View.Component.Set(Data);
        }
    }
}
