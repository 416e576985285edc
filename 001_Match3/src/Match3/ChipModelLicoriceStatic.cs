namespace Match3
{
    public class ChipModelLicoriceStatic : ChipModelStaticBlockerBase
    {
        private const int MAX_LEVELS = 3;

        public ChipModelLicoriceStatic(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsLicoriceStatic = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsLicoriceStatic = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Licorice_Static";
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
