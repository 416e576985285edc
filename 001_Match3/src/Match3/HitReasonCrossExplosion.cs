/*
 * Hit reason for a cross explosion that records the explosion point, direction and addons. It
 * reaches the target's neighbours and their walls, and answers true to
 * ShouldHitNeighboursWallsOfTargetAnyway. It does not extend its direct direction to hit walls.
 */
namespace Match3 {
	public class HitReasonCrossExplosion : HitReasonBase {
		public readonly Match3.IPoint ExplodePoint;
		public override bool CanHitNeighboursWallsOfTarget() {
			return true;
		}
		public override bool ShouldHitNeighboursWallsOfTargetAnyway() {
			return true;
		}
		public override bool CanHitNeighboursOfTarget() {
			return true;
		}
		public override bool ExtendDirectDirectionToHitWalls() {
			return false;
		}
		public HitReasonCrossExplosion(Match3.IPoint explodePoint, System.Nullable<Match3.Direction> direction, Match3.HitAddons addons) : base(Match3.HitReasonType.CrossExplosion, direction) {
			ExplodePoint = explodePoint;
			Addons = addons;
		} }
}
