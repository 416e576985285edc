/*
 * Merger-match hit reason of type MatchCross, built from MatchInfo and direction.
 */
namespace Match3 {
	public class HitReasonMatchCross : HitReasonMatchMerger {
		public HitReasonMatchCross(MatchInfo matchInfo, Direction? direction) : base(matchInfo, HitReasonType.MatchCross, direction) {
		}
	}
}
