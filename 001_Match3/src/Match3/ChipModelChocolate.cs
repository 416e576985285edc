namespace Match3
{
    public class ChipModelChocolate : ChipModelStaticBlockerBase
    {
        private const int MAX_LEVELS = 5;

        public ChipModelChocolate(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsChocolate = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsChocolate = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Chocolate";
        }

        public override string GetHitSound()
        {
            return AudioClipName.chocolate.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.chocolate.ToString();
        }
    }
}
