/*
 * A spider model that marks its chip with HasSpider and declares itself undestroyable. Both OnHit
 * and OnDestroy throw, so callers must not route hits to it.
 */
using System;

namespace Match3
{
    public class ChipModelSpider : ChipModelBase
    {
        public ChipModelSpider(Chip rootChip) : base(rootChip)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Spider";
        }

        public override void OnHit(HitReasonBase reason)
        {
            throw new Exception($"{GetType()}can not be OnHit or On Destroy");
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            throw new Exception($"{GetType()}can not be OnHit or On Destroy");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasSpider = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasSpider = false;
        }

        public override bool IsUndestroyable()
        {
            return true;
        }
    }
}
