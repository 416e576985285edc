/*
 * Common base for bonus chip models that carry a bonus type and a color. While present, the model
 * writes its color as the chip's MatchingValue and its bonus type into Properties. On removal it
 * resets them to -1 and NONE, which makes HasColor false. Prefab names are built from the bonus
 * type and, for colored bonuses, the color's numeric value.
 */
namespace Match3
{
    public abstract class ChipModelBonusBase : ChipModelColor
    {
        public readonly BonusType BonusType;

        protected ChipModelBonusBase(Chip rootChip, BonusType bonusType, ChipColor color) : base(rootChip, color)
        {
            BonusType = bonusType;
        }

        public override string GetPrefabName()
        {
            return GetPrefabName(BonusType, Color);
        }

        /// <summary>
        /// For example, BonusType.BOMB with a color whose int value is 3 gives
        /// Prefabs/Match3Elements/PREF_Chip_Model_BOMB_3, while ChipColor.NONE leaves off the
        /// suffix.
        /// </summary>
        public static string GetPrefabName(BonusType bonusType, ChipColor color)
        {
            string name = "Prefabs/Match3Elements/PREF_Chip_Model_" + bonusType;
            if (color != ChipColor.NONE)
                name += "_" + (int)color;
            return name;
        }

        public override void OnVisualCreated()
        {
        }

        public override bool IsValidForAddingBonusByBonusBox()
        {
            return false;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.SILENT_DESTROY;
        }

        
        public override void OnAddedIntoChip()
        {
            rootChip.Properties.MatchingValue = (int)Color;
            rootChip.Properties.BonusType = BonusType;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.MatchingValue = -1;
            rootChip.Properties.BonusType = BonusType.NONE;
        }

        public override BonusType GetBonusType()
        {
            return BonusType;
        }

        public override bool IsValidForLevelTask_RemoveColorPiece(ChipColor color)
        {
            return false;
        }
        
    }
}
