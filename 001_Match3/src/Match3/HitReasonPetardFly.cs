/*
 * Hit reason for a flying petard, with the given addons and no direction.
 */
namespace Match3 {
	public class HitReasonPetardFly : HitReasonBase {
		public HitReasonPetardFly(HitAddons addons) : base(HitReasonType.PetardFly, default(Direction?)) {
			Addons = addons;
		}
	}
}
