namespace Match3
{
    /// <summary>
    /// A blocker that stands on its own in a cell and does not move (chocolate, cookie, static licorice, stone, gum jar):
    /// besides a blocker's rules, jam does not spread across it.
    /// </summary>
    public abstract class ChipModelStaticBlockerBase : ChipModelBlockerBase
    {
        protected ChipModelStaticBlockerBase(Chip rootChip, int level) : base(rootChip, level)
        {
        }

        public override bool IsStaticBlocker()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
        {
            return true;
        }
    }
}
