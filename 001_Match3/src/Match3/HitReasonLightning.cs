/*
 * Hit reason for lightning, carrying the given addons and no direction.
 */
using System;

namespace Match3 {
	public class HitReasonLightning : HitReasonBase {
		public HitReasonLightning(Match3.HitAddons addons) : base(Match3.HitReasonType.Lightning, default(System.Nullable<Match3.Direction>)) {
			Addons = addons;
		} }
}
