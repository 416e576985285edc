namespace Match3
{
    // слой поверх фишки: пока он цел, фишка под ним не матчится и не двигается
    public class ChipModelGum : ChipModelBlockerBase
    {
        private const int MAX_LEVELS = 4;

        public ChipModelGum(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasGum = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasGum = false;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Gum";
        }

        public override string GetHitSound()
        {
            return AudioClipName.remove_gum.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.remove_gum.ToString();
        }
    }
}
