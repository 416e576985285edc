/*
 * Match hit reason of type Match3, passing MatchInfo and direction to HitReasonMatchBase.
 */
namespace Match3 {
	public class HitReasonMatch3 : HitReasonMatchBase {
		public HitReasonMatch3(Match3.MatchInfo matchInfo, Match3.Direction? direction) : base(matchInfo, HitReasonType.Match3, direction) {
			} }
}
