namespace Match3
{
    public class ChipModelLicorice : ChipModelBlockerBase
    {
        private const int MAX_LEVELS = 3;

        public ChipModelLicorice(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsLicorice = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsLicorice = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Licorice";
        }

        // лакрица падает вместе с полем, но не меняется местами и не матчится
        public override bool IsFallable()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
        {
            return true;
        }

        public override string GetHitSound()
        {
            return AudioClipName.liquorice.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.liquorice.ToString();
        }
    }
}
