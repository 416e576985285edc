using System.Collections.Generic;

namespace Match3
{
    public static class BonusHelper
    {
        // бонус рождается в главной клетке матча, а если там нельзя - в первой клетке матча, где можно; null - негде
        public static Cell GetPointToGenerateBonus(MatchInfo matchInfo, List<Cell> cells)
        {
            Cell main = cells.Find(c => c != null && c.Pos == matchInfo.MainPoint);
            if (CanGenerateBonusIn(main))
                return main;
            return cells.Find(CanGenerateBonusIn);
        }

        private static bool CanGenerateBonusIn(Cell cell)
        {
            return cell != null && cell.Chip != null && cell.Chip.CanGenerateBonusByMatchInMe();
        }
    }
}
