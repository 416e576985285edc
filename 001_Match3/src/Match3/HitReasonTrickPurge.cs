/*
 * Hit reason of type TrickPurge, with no direction and no addons set.
 */
namespace Match3 {
	public class HitReasonTrickPurge : HitReasonBase {
		public HitReasonTrickPurge() : base(HitReasonType.TrickPurge, default(Direction?)) {
		}
	}
}
