/*
 * Merger-match hit reason of type Match5l, built from MatchInfo and direction.
 */
namespace Match3 {
	public class HitReasonMatch5 : HitReasonMatchMerger {
		public HitReasonMatch5(MatchInfo matchInfo, Direction? direction) : base(matchInfo, HitReasonType.Match5l, direction) {
		}
	}
}
