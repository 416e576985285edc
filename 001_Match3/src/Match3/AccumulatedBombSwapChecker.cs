namespace Match3
{
    /*
     * Обмен накопительной бомбы игроком: две бомбы вместе взрывают всё поле,
     * бомба с фишкой бьёт лучами по всем фишкам её цвета. Сама бомба снимается ударом AccumulatedBombMatch.
     */
    public static class AccumulatedBombSwapChecker
    {
        public static bool Check(Cell cell1, Cell cell2)
        {
            bool isBomb1 = IsAccumulatedBomb(cell1);
            bool isBomb2 = IsAccumulatedBomb(cell2);
            if (!isBomb1 && !isBomb2)
                return false;

            var processManager = M3Core.Instance.ProcessManager;
            if (isBomb1 && isBomb2)
            {
                processManager.StartLogicProcess(new ExplodeAccumulatedBombTotalDestroy_LogicProcessBase(cell1.Pos, cell2.Pos));
                HitBomb(cell1, HitAddons.None, true);
                HitBomb(cell2, HitAddons.None, true);
                return true;
            }

            Cell bombCell = isBomb1 ? cell1 : cell2;
            Cell otherCell = isBomb1 ? cell2 : cell1;
            HitAddons addons = M3Core.Instance.JamManager.JamExists(bombCell.Pos) || M3Core.Instance.JamManager.JamExists(otherCell.Pos)
                ? HitAddons.Jam : HitAddons.None;
            var color = (ChipColor)otherCell.Chip.GetMatchingValue();
            processManager.StartLogicProcess(new ExplodeAccumulatedBomb_LogicProcess(bombCell.Pos, color, addons, null));
            HitBomb(bombCell, addons, false);
            return true;
        }

        private static bool IsAccumulatedBomb(Cell cell)
        {
            return cell != null && cell.Chip != null && cell.Chip.TopModel is ChipModelBonusAccumulatedBomb;
        }

        private static void HitBomb(Cell cell, HitAddons addons, bool isTotalDestroy)
        {
            var hitGroup = new HitGroupInfo(HitReasonType.AccumulatedBombMatch, cell.Pos);
            M3Core.Instance.ProcessManager.StartLogicProcess(
                new HitCell_LogicProcess(cell, new HitReasonAccumulatedBombMatch(addons, isTotalDestroy), hitGroup));
        }
    }
}
