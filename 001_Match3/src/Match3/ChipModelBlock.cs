namespace Match3
{
    // слой поверх фишки: пока он цел, фишка под ним не матчится и не двигается
    public class ChipModelBlock : ChipModelBlockerBase
    {
        private const int MAX_LEVELS = 2;

        public ChipModelBlock(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasBlock = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasBlock = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Block";
        }

        public override string GetHitSound()
        {
            return AudioClipName.block.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.block.ToString();
        }
    }
}
