/*
 * Base hit policy holding a hit's type, its optional direction and its addon flags, plus virtual
 * yes/no checks that subclasses override to say what the hit may affect. By default a hit can
 * reach tuner tiles and wax, charge mechanisms and accumulated bombs, and extend its direction to
 * walls. It does not hit the target's neighbours or their walls. Subclasses set Addons in their
 * constructors, and NeedAddJam tests its Jam flag.
 */
using Utils;

namespace Match3
{
    public abstract class HitReasonBase
    {
        public readonly Direction? direction;
        public readonly HitReasonType Type;

        protected HitAddons Addons;

        protected HitReasonBase(HitReasonType type, Direction? direction = default(Direction?))
        {
            Type = type;
            this.direction = direction;
        }

        public virtual bool CanHitTunerTile()
        {
            return true;
        }

        public virtual bool CanHitTunerWax()
        {
            return true;
        }

        public virtual bool CanHitNeighboursOfTarget()
        {
            return false;
        }

        public virtual bool CanHitNeighboursOfTargetMultipleTimes()
        {
            return false;
        }

        public virtual bool CanChargeMechanism()
        {
            return true;
        }

        public virtual bool CanChargeAccumulatedBomb()
        {
            return true;
        }

        public virtual bool CanHitNeighboursWallsOfTarget()
        {
            return false;
        }

        public virtual bool ShouldHitNeighboursWallsOfTargetAnyway()
        {
            return false;
        }

        public virtual bool ExtendDirectDirectionToHitWalls()
        {
            return true;
        }

        public bool NeedAddJam()
        {
            return FlagsHelper.IsSet(Addons, HitAddons.Jam);
        }
    }
}
