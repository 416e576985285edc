/*
 * A lightning bonus chip. On destruction it queues its model's removal without FX, then starts a
 * lightning explosion from its position, with its color and the BONUS reason, through the delayed
 * start with a delay of 0.
 */
namespace Match3
{
    public class ChipModelBonusLightning : ChipModelBonusBase
    {
        public ChipModelBonusLightning(Chip rootChip, ChipColor color) : base(rootChip, BonusType.LIGHTNING, color)
        {
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            var destroyProcess = new DestroyChipModel_LogicProcess(this, null);
            var explodeProcess = new ExplodeLightning_ProcessLogic(rootChip.Pos, Color, LightningReason.BONUS);

            M3Core.Instance.ProcessManager.StartLogicProcess(destroyProcess);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(explodeProcess, 0);
        }
    }
}
