using System;

namespace UI.Modules.LevelGoals
{
    /// <summary>One goal of a level as the screens show it: the task's icon, its amount or progress, done or not.</summary>
    [Serializable]
    public class LevelGoalModel
    {
        public string IconId;
        public string Text;
        public bool IsComplete;

        public LevelGoalModel(string iconId, string text, bool isComplete = false)
        {
            IconId = iconId;
            Text = text;
            IsComplete = isComplete;
        }
    }
}
