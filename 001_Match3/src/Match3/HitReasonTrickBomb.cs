/*
 * Hit reason for the bomb trick at a single point. It sets the Jam addon when that point already
 * has jam.
 */
using Utils;

namespace Match3 {
	public class HitReasonTrickBomb : HitReasonBase {
		readonly IPoint Point;

		public HitReasonTrickBomb(IPoint point) : base(HitReasonType.TrickBomb, default(Direction?)) {
			Point = point;
			InitializeAddons();
		}
		private void InitializeAddons() {
			if (M3Core.Instance.JamManager.JamExists(Point)) {
				this.Addons.Set(HitAddons.Jam);
			}
		} }
}
