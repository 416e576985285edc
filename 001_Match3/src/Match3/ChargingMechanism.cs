/*
 * Tracks the charge of one board mechanism: a fixed position, color and target value, plus a
 * counter that SetDelta moves but keeps between 0 and NeedValue. IsFullyCharged is true once the
 * counter reaches the target, and Reset empties the counter and clears the selection.
 */
using Weldavo.Core;
using Weldavo.Match3;

namespace Match3
{
	public class ChargingMechanism: VisualHolder
	{
		public readonly IPoint Pos;
		public readonly ChipColor Color;
		public readonly int NeedValue;
		public int CurrentValue { get; private set; }
		public bool IsSelected;
		
		public ChargingMechanism(IPoint pos, ChipColor color, int chargeValue)
		{
            Pos = pos;
            Color = color;
            NeedValue = chargeValue;
            CurrentValue = 0;
        }
		
		public string GetPrefabName()
		{
			return "Prefabs/Match3Elements/PREF_ChargingMechanism";
		}
		
		public void SetDelta(int val)
		{
			// The result is clamped at both ends: with NeedValue 5 and CurrentValue 4, SetDelta(3)
			// gives 5 and SetDelta(-9) gives 0.
			CurrentValue += val;
			if (CurrentValue < 0)
				CurrentValue = 0;
			if (CurrentValue > NeedValue)
				CurrentValue = NeedValue;
		}
		
		public string GetFlyPrefabName()
		{
			return "Prefabs/UI/Match3MainElements/TaskFly/ChipCollected_" + (int)Color;
		}
		
		public bool IsFullyCharged()
		{
			return CurrentValue == NeedValue;
		}

		public void Reset()
		{
			CurrentValue = 0;
			IsSelected = false;
		}
	}
}
