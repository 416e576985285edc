/*
 * Hit reason of type TrickColor, with no direction and no addons set.
 */
namespace Match3 {
	public class HitReasonTrickColor : HitReasonBase {
		public HitReasonTrickColor() : base (HitReasonType.TrickColor, default(Direction?)) {
		}
	}
}
