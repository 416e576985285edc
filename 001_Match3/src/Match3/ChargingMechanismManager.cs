/*
 * Builds at most one charging mechanism from the level structure and answers board queries about
 * it. Mechanism stays null on levels without one, and every query checks for that first.
 * UseChargedMechanism does not check, so call it only when a mechanism exists; it resets the
 * mechanism after its full charge is spent.
 */
using Weldavo.Core;
using Weldavo.Match3;

namespace Match3
{
	public class ChargingMechanismManager
	{
		public readonly ChargingMechanism Mechanism;

		public ChargingMechanismManager(ILevelStructure levelStructure)
		{
			if (levelStructure.IsChargingMechanismExists())
			{
				IPoint pos = levelStructure.GetChargingMechanismPosition();
				ChipColor color = levelStructure.GetChargingMechanismColor();
				int value = levelStructure.GetChargingMechanismNeedValue();
				Mechanism = new ChargingMechanism(pos, color, value);
				// The visual is created only when visuals are enabled, so without visuals only the
				// logic model exists.
				if (Utils.Constants.Instance.Match3WithVisual)
					VisualFactory.CreateVisualMechanism(Mechanism);
			}
		}

		public bool AnyExists()
		{
			return Mechanism != null;
		}

		public bool Exists(IPoint pos)
		{
			if (!AnyExists())
				return false;
			return Mechanism.Pos == pos;
		}

		public ChargingMechanism GetMechanismToChargeByChip(Chip chip)
		{
			if (Mechanism == null)
				return null;
			
			if (!chip.TopModel.IsValidForChargingMechanism())
				return null;

			// A chip charges the mechanism only when its top model allows charging and its
			// matching value equals the mechanism color cast to int.
			if ((int)Mechanism.Color != chip.Properties.MatchingValue)
				return null;

			return Mechanism;
		}

		public bool IsFullChargedMechanism(IPoint pos)
		{
			if (!Exists(pos))
				return false;
			if (!Mechanism.IsFullyCharged())
				return false;
			return true;
		}

		public void UseChargedMechanism()
		{
			Mechanism.Reset();
		}
	}
}
