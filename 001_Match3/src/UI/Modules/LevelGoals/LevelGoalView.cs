using Weldavo.Core.Common;
using UnityEngine;

namespace UI.Modules.LevelGoals
{
    /// <summary>One goal: the task's icon from the view's atlas, its text, and the mark shown when it is done.</summary>
    public class LevelGoalView : ImageAndTextView
    {
        public GameObject CompleteMark;

        public void Set(LevelGoalModel model)
        {
            SetImageFromAtlas(model.IconId);
            SetText(model.Text);

            if (CompleteMark != null)
            {
                CompleteMark.SetActive(model.IsComplete);
            }
        }
    }
}
