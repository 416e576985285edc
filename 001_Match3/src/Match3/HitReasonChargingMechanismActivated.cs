/*
 * Hit reason for a charging mechanism's activation, with the given addons and no direction.
 * CanChargeMechanism returns false, so this hit charges no mechanism.
 */
namespace Match3 {
	public class HitReasonChargingMechanismActivated : HitReasonBase {
		public HitReasonChargingMechanismActivated(Match3.HitAddons addons) : base(Match3.HitReasonType.ChargingMechanismActivated, default(System.Nullable<Match3.Direction>)) {
			Addons = addons;
		} public override bool CanChargeMechanism() {
			return false;
		} }
}
