namespace Match3
{
    public class ChipModelCookie : ChipModelStaticBlockerBase
    {
        private const int MAX_LEVELS = 3;

        public ChipModelCookie(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasCookie = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasCookie = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Cookie";
        }

        public override string GetHitSound()
        {
            return AudioClipName.cracker.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.cracker.ToString();
        }
    }
}
