/*
 * Shared base for match hit reasons. It stores the MatchInfo and lets the hit reach the target's
 * neighbours and their walls. It sets the Jam addon when a matched cell holds jam that may spread.
 */
using Utils;

namespace Match3 {
	public abstract class HitReasonMatchBase : HitReasonBase {
		public readonly MatchInfo MatchInfo;
		public override bool CanHitNeighboursOfTarget() {
			return true;
		}
		public override bool CanHitNeighboursWallsOfTarget() {
			return true;
		}

		protected HitReasonMatchBase(
			MatchInfo matchInfo,
			HitReasonType hitReasonType,
			Direction? direction
		)
			: base(
				hitReasonType,
				direction
			) {
			MatchInfo = matchInfo;
			// This must follow the MatchInfo assignment, because InitializeAddons reads its
			// points.
			InitializeAddons();
		}
		private void InitializeAddons() {
			var jamExists = false;
			foreach (var pos in this.MatchInfo.Points) {
				if (M3Core.Instance.JamManager.JamExists(pos)) {
					var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
					if (cell != null) {
						// Jam counts when the cell has no chip, the chip has no top model, or the
						// top model allows spreading. The first such point ends the scan.
						if (cell.Chip == null || cell.Chip.TopModel == null || cell.Chip.TopModel.DoSpredJamOnMatch()) {
							jamExists = true;
							break;
						}
					}
				}
			}

			if (jamExists) {
				this.Addons.Set(HitAddons.Jam);
			}
		}
	}
}
