/*
 * Tracks a goal of making matches at least as long as a configured length. Each qualifying match
 * lowers Amount directly and refreshes the task on the main match-3 UI. No petard selector or
 * spoon checker is offered.
 */
namespace Match3
{
    public sealed class LevelTaskProgress_RemoveLine : LevelTaskProgress_RequireAmountBase
    {
        /// <summary>
        /// The line length from the task data, compared against each match type.
        /// </summary>
        private readonly int _length;

        public LevelTaskProgress_RemoveLine(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var amount = GetAmountValue();
            Initialize(amount);
            SetRequiredAmount(amount); // Need for SpoonHighlightChecker
            _length = taskData.Length;
        }


        // =======================
        // EVENTS
        // =======================
        public override void OnMatch(MatchInfo match)
        {
            var valid = false;

            // A match counts when its size reaches _length: Match3 only when the length is 3,
            // Match4 and MatchCross up to 4, and Match5l up to 5. A length-4 task therefore counts
            // Match4, MatchCross and Match5l but not Match3, and other match types never count.
            switch (match.Type)
            {
                case MatchType.Match3:
                    valid = _length == 3;
                    break;
                case MatchType.Match4:
                    valid = _length <= 4;
                    break;
                case MatchType.MatchCross:
                    valid = _length <= 4;
                    break;
                case MatchType.Match5l:
                    valid = _length <= 5;
                    break;
            }
            
            if (valid)
            {
                // Amount is changed in place, not through a logic process, so the UI is refreshed
                // right here.
                Amount--;
                UiManager.GetUI<Match3MainUI>().UpdateTaskProgress(this, true);
            }
        }

        
        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_LINE;
        }


        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveLine".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }


        /// <summary>
        /// Для массовых петард
        /// </summary>
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return null;
        }


        /// <summary>
        /// Для ложки
        /// </summary>
        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return null;
        }
    }
}
