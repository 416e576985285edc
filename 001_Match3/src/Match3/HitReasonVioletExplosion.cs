/*
 * Hit reason for a violet explosion over a match. It sets the Jam addon if any matched point has
 * jam, without checking the chip there as HitReasonMatchBase does.
 */
using Utils;
using System.Linq;


namespace Match3 {
	public class HitReasonVioletExplosion : HitReasonBase {
		public readonly MatchInfo MatchInfo;

		public HitReasonVioletExplosion(MatchInfo matchInfo) : base(HitReasonType.VioletExplosion, default(Direction?)) {
			MatchInfo = matchInfo;
			InitializeAddons();
		}
		private void InitializeAddons() {
			if (this.MatchInfo.Points.Any(p => M3Core.Instance.JamManager.JamExists(p))) {
				this.Addons.Set(HitAddons.Jam);
			}
		}
	}
}
