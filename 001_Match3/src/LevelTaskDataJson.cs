/*
 * Serializable task record whose public fields hold raw level-data strings. The overridden
 * properties convert them on every read, so a bad alias throws from Type and a non-numeric color
 * throws from Color.
 */
using System;
using Match3;

[Serializable]
public class LevelTaskDataJson : ILevelTaskData
{
	public string type;

	public string progressMessage;

	public string color;

	public int amount;

	public int amount1;

	public string bonusType;

	[NonSerialized]
	public bool all;

	public LevelTaskDataJson()
	{
		Type = LevelTaskType.REMOVE_COLOR;
		amount = 100;
		color = "0";
		// Replaces the message that the Type setter has just formatted.
		progressMessage = "";
	}

	public override LevelTaskType Type
	{
		get
		{
			return GetTypeByAlias(type);
		}
		set
		{
			type = GetAliasByType(value);
			progressMessage = string.Format(progressMessageString, type);
		}
	}

	public override BonusType BonusType => GetBonusType(bonusType);

	public override int Length => 0;

	/// <summary>
	/// Ingredient-lowering tasks keep their target in amount1 and every other type keeps it in
	/// amount; the test compares the raw alias exactly.
	/// </summary>
	public override int Amount
	{
		get
		{
			if (type == "ingredientLowered")
			{
				return amount1;
			}
			return amount;
		}
		set
		{
			if (type == "ingredientLowered")
			{
				amount1 = value;
			}
			else
			{
				amount = value;
			}
		}
	}

	public override ChipColor Color => (ChipColor)int.Parse(color);
}
