namespace Match3
{
    /// <summary>
    /// A colored chip that carries a countdown. It sets the chip's MatchingValue to its color, so
    /// it matches like a normal chip, and exposes itself through Properties.ModelTimeBomb. It
    /// cannot receive a bonus from a bonus box.
    /// </summary>
    public class ChipModelTimeBomb : ChipModelColor
    {
        public int Timer { get; private set; }

        public ChipModelTimeBomb(Chip rootChip, int timerValue, ChipColor color) : base(rootChip, color)
        {
            Timer = timerValue;
        }

        public override string GetPrefabName()
        {
            // The color's integer value picks the prefab. For example, a color with value 3 loads
            // "..._TimeBomb_3".
            return $"Prefabs/Match3Elements/PREF_Chip_Model_TimeBomb_{((int) Color)}";
        }
        
        public override void OnDestroy(HitReasonBase reason)
        {
            var process = new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveChip");
            M3Core.Instance.ProcessManager.StartLogicProcess(process);
        }

        /// <summary>
        /// Changes only the stored value. The linker's display is set only in OnVisualCreated.
        /// </summary>
        public void DecrementTimer()
        {
            this.Timer--;
        }

        public void IncrementTimer(int count)
        {
            this.Timer += count;
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.MatchingValue = (int) Color;
            rootChip.Properties.ModelTimeBomb = this;
        }

        public override void OnRemovedFromChip()
        {
            // -1 clears the matching value when the bomb leaves the chip.
            rootChip.Properties.MatchingValue = -1;
            rootChip.Properties.ModelTimeBomb = null;
        }

        public override void OnVisualCreated()
        {
            var linker = GameObject.GetComponent<TimeBombLinker>();
            linker.SetValue(Timer);
        }

        public override bool IsValidForAddingBonusByBonusBox()
        {
            return false;
        }
    }
}
