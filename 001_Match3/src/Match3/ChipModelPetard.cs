namespace Match3
{
    // цветная петарда (сова): при уничтожении улетает в цель уровня и бьёт её
    public class ChipModelPetard : ChipModelColor
    {
        public bool isDestroyedByPetard { get; private set; }

        public ChipModelPetard(Chip rootChip, ChipColor color) : base(rootChip, color)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Petard_" + (int)Color;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            isDestroyedByPetard = reason is HitReasonPetardFly;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, null));
            M3Core.Instance.ProcessManager.StartLogicProcess(new PetardFly_LogicProcess(this));
        }

        public override void OnAddedIntoChip()
        {
            base.OnAddedIntoChip();
            rootChip.Properties.IsSimpleColorChip = false;
            rootChip.Properties.HasPetard = true;
        }

        public override void OnRemovedFromChip()
        {
            base.OnRemovedFromChip();
            rootChip.Properties.HasPetard = false;
        }

        public override bool IsValidForAddingBonusByBonusBox()
        {
            return false;
        }

        public override bool IsValidForLevelTask_RemovePiece()
        {
            return false;
        }

        public override bool IsValidForLevelTask_RemoveColorPiece(ChipColor color)
        {
            return false;
        }
    }
}
