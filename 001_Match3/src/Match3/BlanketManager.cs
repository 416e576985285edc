using System.Collections.Generic;
using Utils;

namespace Match3 {
    // покрывала: лежат на прямоугольнике клеток и держат фишки под собой, пока не соберут нужное число фишек своего цвета
    public class BlanketManager {
        private readonly List<TunerBlanket> _blankets;

        public BlanketManager(Grid grid, ILevelStructure levelStructure) {
            _blankets = LevelInitializeHelper.InitializeTunerBlanket(grid, levelStructure);
        }

        public void OnGridCreate() {
            UpdateWallsSorting();
        }

        public bool BlanketExists(IPoint pos) {
            return BlanketExists(pos.X, pos.Y);
        }

        public bool BlanketExists(int x, int y) {
            return _blankets.Exists(b => Covers(b, x, y));
        }

        // сколько из клеток лежит под покрывалами
        public int GetBlanketsCountAtPositions(params IPoint[] positions) {
            int count = 0;
            foreach (var pos in positions) {
                if (BlanketExists(pos)) {
                    count++;
                }
            }
            return count;
        }

        // фишка цвета покрывала улетает в него; true - фишку забрало покрывало
        public bool OnChipModelDestroyed(ChipModelBase model) {
            if (model == null) {
                return false;
            }

            var blanket = _blankets.Find(b => !b.WillBeCompletedAfterAnim() && model.IsValidForLevelTask_RemoveColorPiece(b.Data.Color));
            if (blanket == null) {
                return false;
            }

            var pos = model.rootChip.Pos;
            M3Core.Instance.ProcessManager.StartLogicProcess(new PlayReleasedBlanketChipFx_LogicProcess(model.GetPrefabName(), pos, blanket, -1,
                go => M3Core.Instance.ProcessManager.StartLogicProcess(new CollectBlanketChip_FlyAfterIdle_LogicProcess(blanket, pos, go, -1))));
            return true;
        }

        // фишка долетела: собранное покрывало снимается и открывает клетки под собой
        public void UpdateBlanketValue(TunerBlanket blanket) {
            if (!blanket.IsComplete() || !_blankets.Remove(blanket)) {
                return;
            }

            blanket.PlayDestroy();
            var destroyProcess = blanket.GetBlanketDestroyProcess(0.5f);
            if (destroyProcess != null) {
                M3Core.Instance.ProcessManager.StartLogicProcess(destroyProcess);
            } else {
                blanket.DestroyVisual();
            }

            M3Core.Instance.FallManager.FallFlag = true;
            UpdateWallsSorting();
        }

        private static bool Covers(TunerBlanket blanket, int x, int y) {
            var data = blanket.Data;
            return x >= data.position.X && x < data.position.X + (int)data.size.x
                && y >= data.position.Y && y < data.position.Y + (int)data.size.y;
        }

        private static void UpdateWallsSorting() {
            if (Constants.Instance.Match3WithVisual) {
                M3Core.Instance.WallManager.HandleWallsWithBlanketsSorting();
            }
        }
    }
}
