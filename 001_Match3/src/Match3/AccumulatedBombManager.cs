using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Match3
{
    /*
     * Накопительная бомба: удары по фишкам заряжают её (в процентах, 100 - полный заряд),
     * на стабильном поле заряженная бомба прилетает на случайную цветную фишку.
     * Очки заряда за удар берутся из параметров уровня: за матч - bonusAccumulation, за взрыв бонуса - bonusComboAccumulation.
     */
    public class AccumulatedBombManager
    {
        private const int FullCharge = 100;

        private readonly int _matchCharge;
        private readonly int _comboCharge;
        private int _charge;

        public AccumulatedBombManager(ILevelStructure levelStructure)
        {
            _matchCharge = levelStructure.GetBonusAccumulation();
            _comboCharge = levelStructure.GetBonusComboAccumulation();
        }

        public int GetChargeAmountForHit(Cell cell, HitReasonBase hitReason)
        {
            if (cell.Chip == null || M3Core.Instance.TutorialManager.IsAccumulatedBombLocked())
                return 0;
            switch (hitReason.Type)
            {
                case HitReasonType.StandartMatch:
                case HitReasonType.Match3:
                case HitReasonType.Match4l:
                case HitReasonType.Match5l:
                case HitReasonType.MatchCross:
                    return _matchCharge;
                case HitReasonType.BombExplostion:
                case HitReasonType.BlastExplosion:
                case HitReasonType.CrossExplosion:
                case HitReasonType.Lightning:
                case HitReasonType.VioletExplosion:
                case HitReasonType.PetardFly:
                case HitReasonType.ClockExplosion:
                    return _comboCharge;
                default:
                    return 0;
            }
        }

        // заряд копится, а полоска бомбы в худе заполняется на него
        public void Charge(int delta)
        {
            _charge += delta;
            M3Core.Instance.ProcessManager.StartLogicProcess(new ChargeAccumulatedBomb_LogicProcess(delta));
        }

        public bool IsCharged()
        {
            return _charge >= FullCharge;
        }

        public List<Chip> GetChipsAvailableForSpawnAccumulatedBomb()
        {
            return M3Core.Instance.Grid.GetChipsByFunc(chip =>
                chip.TopModel != null && chip.TopModel.GetType() == typeof(ChipModelColor) &&
                !chip.States.Freezed.Exists() && !chip.States.ProtectedFromHit.Exists() &&
                !M3Core.Instance.BlanketManager.BlanketExists(chip.Pos));
        }

        public LogicProcessBase GetSpawnAccumulatedBombsProcess()
        {
            if (!IsCharged())
                return null;

            var chips = GetChipsAvailableForSpawnAccumulatedBomb();
            chips.Shuffle(M3Core.Instance.Random);
            chips = M3Core.Instance.TutorialManager.FilterAccumulatedBombTargets(chips);

            var process = new EmptyProcess();
            for (int i = 0; i < chips.Count && IsCharged(); i++)
            {
                _charge -= FullCharge;
                process.AddSuccessiveProcess(new SpawnAccumulatedBomb_LogicProcess(M3Core.Instance.Grid.GetCell(chips[i].Pos)));
            }
            if (!process.HasSuccessiveProcesses())
                return null;

            int rest = _charge;
            process.AddSuccessiveProcess(new CustomImmediate_LogicProcess(null, () =>
            {
                var mainUi = UiManager.GetUI<Match3MainUI>();
                mainUi.ResetAccumulatedBombProgress();
                mainUi.AddAccumulatedBombProgress(rest / (float)FullCharge);
            }));
            return process;
        }

        // ход накопительной бомбой: обмен с любой соседней фишкой, которую можно двигать
        public List<Move> GetPossibleMoves()
        {
            var moves = new List<Move>();
            var grid = M3Core.Instance.Grid;
            var bombs = grid.GetChipsByFunc(chip => chip.TopModel is ChipModelBonusAccumulatedBomb && chip.CanSwapNow());
            foreach (var bomb in bombs)
            {
                foreach (var neighbour in grid.GetAvailableNeigboursWithChip(bomb.Pos))
                {
                    if (neighbour.CanSwapNow())
                        moves.Add(new Move(bomb.Pos, neighbour.Pos, true));
                }
            }
            return moves;
        }
    }
}
