namespace Match3
{
    public class ChipModelStone : ChipModelStaticBlockerBase
    {
        private const int MAX_LEVELS = 5;

        public ChipModelStone(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsStone = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsStone = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Stone";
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
