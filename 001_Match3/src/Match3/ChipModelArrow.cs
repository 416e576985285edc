namespace Match3
{
    // цветное мороженое: цель RemoveArrow, при уничтожении летит на панель цели
    public class ChipModelArrow : ChipModelColor
    {
        public ChipModelArrow(Chip rootChip, ChipColor color) : base(rootChip, color)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_ARROW_" + (int)Color;
        }

        public string GetUiElementName_FlyToTask_RemoveArrow()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/ArrowCollected_" + (int)Color;
        }

        public override void OnAddedIntoChip()
        {
            base.OnAddedIntoChip();
            rootChip.Properties.IsSimpleColorChip = false;
            rootChip.Properties.HasArrow = true;
        }

        public override void OnRemovedFromChip()
        {
            base.OnRemovedFromChip();
            rootChip.Properties.HasArrow = false;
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
