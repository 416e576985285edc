/*
 * Abstract parent of HitReasonMatch4, HitReasonMatch5 and HitReasonMatchCross; it adds nothing to
 * HitReasonMatchBase.
 */
namespace Match3 {
	public abstract class HitReasonMatchMerger : HitReasonMatchBase {
		protected HitReasonMatchMerger(Match3.MatchInfo matchInfo, Match3.HitReasonType hitReasonType, System.Nullable<Match3.Direction> direction) : base(matchInfo, hitReasonType, direction) {
			} }
}
