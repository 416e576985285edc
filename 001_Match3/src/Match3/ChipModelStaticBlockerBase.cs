namespace Match3
{
    /// <summary>
    /// A blocker that stands on its own in a cell and does not move (chocolate, cookie, static licorice, stone):
    /// tricks and neighbours hit it, tornadoes hit it, jam does not spread across it.
    /// </summary>
    public abstract class ChipModelStaticBlockerBase : ChipModelMultiLevelBase
    {
        protected ChipModelStaticBlockerBase(Chip rootChip, int level) : base(rootChip, level)
        {
        }

        public override bool IsBlocker()
        {
            return true;
        }

        public override bool IsStaticBlocker()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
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
