/*
 * A cross bonus chip. Its destruction queues the removal of its own model with no FX prefab, then
 * a cross explosion centred on its position that carries its color.
 */
namespace Match3
{
    public class ChipModelBonusCross : ChipModelBonusBase
    {
        public ChipModelBonusCross(Chip rootChip, ChipColor color) : base(rootChip, BonusType.CROSS, color)
        {
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            var destroyProcess = new DestroyChipModel_LogicProcess(this, null);
            var process = new ExplodeCross_LogicProcess(rootChip.Pos, Color);

            M3Core.Instance.ProcessManager.StartLogicProcess(destroyProcess);
            M3Core.Instance.ProcessManager.StartLogicProcess(process);
        }
             
    }
}
