/*
 * Merger-match hit reason of type Match4l, passing MatchInfo and direction upward.
 */
namespace Match3 {
	public class HitReasonMatch4 : HitReasonMatchMerger {
		public HitReasonMatch4(Match3.MatchInfo matchInfo, System.Nullable<Match3.Direction> direction) : base(matchInfo, HitReasonType.Match4l, direction) {
			} }
}
