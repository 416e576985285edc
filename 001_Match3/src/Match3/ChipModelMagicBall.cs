namespace Match3
{
    // цветной волшебный шар: на его месте после уничтожения появляется случайная фишка его цвета
    public class ChipModelMagicBall : ChipModelColor
    {
        public ChipModelMagicBall(Chip rootChip, ChipColor color) : base(rootChip, color)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_MagicBall_" + (int)Color;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            var destroy = new DestroyChipModel_LogicProcess(this, $"Prefabs/Match3Fx/PREF_FX_RemoveChip_{(int)Color}");
            destroy.EnqueueNextSerialProcess(new GenerateRandomChipByMagicBall_LogicProcess(rootChip.Pos, Color));
            M3Core.Instance.ProcessManager.StartLogicProcess(destroy);
        }

        public override void OnAddedIntoChip()
        {
            base.OnAddedIntoChip();
            rootChip.Properties.IsSimpleColorChip = false;
            rootChip.Properties.HasMagicBall = true;
        }

        public override void OnRemovedFromChip()
        {
            base.OnRemovedFromChip();
            rootChip.Properties.HasMagicBall = false;
        }

        public override bool IsValidForAddingBonusByBonusBox()
        {
            return false;
        }

        public override bool IsValidForLevelTask_RemovePiece()
        {
            return false;
        }
    }
}
