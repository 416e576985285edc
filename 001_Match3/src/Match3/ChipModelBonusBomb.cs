/*
 * Colored bomb bonus whose destruction starts two logic processes, first the removal of this model
 * and then an ExplodeBomb process at the chip's position.
 */
namespace Match3
{
    public class ChipModelBonusBomb : ChipModelBonusBase
    {
        public ChipModelBonusBomb(Chip rootChip, ChipColor color) : base(rootChip, BonusType.BOMB, color)
        {
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            DestroyChipModel_LogicProcess destroyModel = new DestroyChipModel_LogicProcess(this, null);
            ExplodeBomb_LogicProcess explode = new ExplodeBomb_LogicProcess(rootChip.Pos, 1, 1);
            M3Core.Instance.ProcessManager.StartLogicProcess(destroyModel);
            M3Core.Instance.ProcessManager.StartLogicProcess(explode);
        }
    }
}
