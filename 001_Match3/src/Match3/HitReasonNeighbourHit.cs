/*
 * Hit passed on to a neighbour cell. It keeps the originating hit reason and the direction the hit
 * came from, while the base direction stays null.
 */
namespace Match3 {
	public class HitReasonNeighbourHit : HitReasonBase {
		public readonly HitReasonBase OriginalHitReason;
		public readonly Direction HitFromDir;

		public HitReasonNeighbourHit(HitReasonBase originalHit, Direction hitFromDir) 
			: base(HitReasonType.Neighbour, null) {
			OriginalHitReason = originalHit;
			HitFromDir = hitFromDir;
		}
	}
}
