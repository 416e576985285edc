namespace Match3
{
    /// <summary>
    /// A blocker that tricks, tornadoes and neighbouring matches hit, and that linked jam does not spread across
    /// (the layers block and gum, licorice, and the static blockers and gum jar).
    /// </summary>
    public abstract class ChipModelBlockerBase : ChipModelMultiLevelBase
    {
        protected ChipModelBlockerBase(Chip rootChip, int level) : base(rootChip, level)
        {
        }

        public override bool IsBlocker()
        {
            return true;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
        }

        public override bool IsValidForTrickColor()
        {
            return true;
        }

        public override bool IsValidForTrickBomb()
        {
            return true;
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override bool IsValidForTrickPurge()
        {
            return true;
        }

        public override bool IsNeighbourHittable()
        {
            return true;
        }

        public override bool CanBeHittedByNeigbourDestroyNotInMatch()
        {
            return true;
        }

        public override bool DoStopBonusLinkedJamSpread()
        {
            return true;
        }
    }
}
