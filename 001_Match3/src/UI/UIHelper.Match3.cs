using Match3;
using Welrafen.MCMU.GD;

namespace UI
{
    public static partial class UIHelper
    {
        /// <summary>The text key of a match-3 bonus's name (as the task descriptions give their text keys).</summary>
        public static string GetMatch3BonusName(GameData gameData, BonusType bonusType)
        {
            return "Match3BonusName_" + bonusType;
        }
    }
}
