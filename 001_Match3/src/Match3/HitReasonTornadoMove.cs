/*
 * Hit reason of type TornadoMove, with no direction and no addons set.
 */
namespace Match3 {
	public class HitReasonTornadoMove : HitReasonBase {
		public HitReasonTornadoMove() : base (HitReasonType.TornadoMove, default(Direction?)) {
		}
	}
}
