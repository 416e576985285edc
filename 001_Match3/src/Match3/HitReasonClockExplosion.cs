/*
 * Hit reason for a clock explosion, with no direction and no addons set here.
 */
namespace Match3 {
	public class HitReasonClockExplosion : HitReasonBase {
		public HitReasonClockExplosion() : base(Match3.HitReasonType.ClockExplosion, default(System.Nullable<Match3.Direction>)) {
		} }
}
