/*
 * Hammer-trick hit reason of type TrickHummer that answers true to hitting the walls next to its
 * target, including ShouldHitNeighboursWallsOfTargetAnyway.
 */
namespace Match3 {
	public class HitReasonTrickHammer : HitReasonBase {
		public HitReasonTrickHammer() : base (HitReasonType.TrickHummer, default(Direction?)) {
		}

		public override bool CanHitNeighboursWallsOfTarget() {
			return true;
		}
		public override bool ShouldHitNeighboursWallsOfTargetAnyway() {
			return true;
		}
	}
}
