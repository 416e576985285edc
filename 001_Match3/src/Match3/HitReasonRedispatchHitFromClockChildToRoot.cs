/*
 * Hit reason of type ClockRedispatch with no direction. It privately keeps the initial hit reason
 * passed to its constructor.
 */
namespace Match3 {
	public class HitReasonRedispatchHitFromClockChildToRoot : HitReasonBase {
		readonly HitReasonBase _initialHitReason;

		public HitReasonRedispatchHitFromClockChildToRoot(HitReasonBase initialHitReason) : base(Match3.HitReasonType.ClockRedispatch, default(System.Nullable<Match3.Direction>)) {
			_initialHitReason = initialHitReason;
		} }
}
