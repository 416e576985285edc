/*
 * Colored blast bonus whose destruction starts two logic processes, first the removal of this
 * model and then an ExplodeBlast process at the chip's position.
 */
namespace Match3
{
    public class ChipModelBonusBlast : ChipModelBonusBase
    {
        public ChipModelBonusBlast(Chip rootChip, ChipColor color) : base(rootChip, BonusType.BLAST, color)
        {
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            DestroyChipModel_LogicProcess destroyModel = new DestroyChipModel_LogicProcess(this, null);
            ExplodeBlast_LogicProcess explode = new ExplodeBlast_LogicProcess(rootChip.Pos, 2, 2);
            M3Core.Instance.ProcessManager.StartLogicProcess(destroyModel);
            M3Core.Instance.ProcessManager.StartLogicProcess(explode);
        }
    }
}
