/*
 * Base for one level goal: the abstract type exposes the task's type, bonus type, color, length
 * and amount as virtual properties. It also gives subclasses protected converters between the text
 * aliases found in level data and the LevelTaskType and BonusType enums. A subclass such as
 * LevelTaskDataJson keeps the raw alias string and routes its Type property through GetTypeByAlias
 * and GetAliasByType.
 */
using System;
using Match3;

public abstract class ILevelTaskData
{
	/// <summary>
	/// Its {0} slot takes a task alias; LevelTaskDataJson formats it with the alias each time Type
	/// is set.
	/// </summary>
	protected string progressMessageString = "text://task.{0}.progressMessage";

	public virtual LevelTaskType Type { get; set; }

	public virtual BonusType BonusType { get; }

	public virtual ChipColor Color { get; }

	public virtual int Length { get; }

	public virtual int Amount { get; set; }

	/// <summary>
	/// Some types accept two aliases, such as "spreadJam" and "jamCreated". Any other string, null
	/// included, throws.
	/// </summary>
	protected LevelTaskType GetTypeByAlias(string type)
	{
		switch (type)
		{
		case "pieceRemoved":
			return LevelTaskType.REMOVE_PIECE;
		case "colorPieceRemoved":
			return LevelTaskType.REMOVE_COLOR;
		case "gumRemoved":
			return LevelTaskType.REMOVE_GUM;
		case "lineRemoved":
			return LevelTaskType.REMOVE_LINE;
		case "arrowGathered":
			return LevelTaskType.REMOVE_ARROW;
		case "tileRemoved":
			return LevelTaskType.REMOVE_TILE;
		case "bonusRemoved":
			return LevelTaskType.REMOVE_BONUS;
		case "spiderwebRemoved":
			return LevelTaskType.REMOVE_SPIDERWEB;
		case "spreadJam":
		case "jamCreated":
			return LevelTaskType.SPREAD_JAM;
		case "underTileReleased":
		case "undertileRelease":
			return LevelTaskType.REMOVE_GOLDBAR;
		case "ingredientLowered":
			return LevelTaskType.LOWER_INGRIDIENT;
		case "ingredientsReleased":
			return LevelTaskType.RELEASE_INGRIDIENT;
		case "fireflyReleased":
			return LevelTaskType.RELEASE_GUMJAR;
		case "donutsReleased":
			return LevelTaskType.RELEASE_DONUTS;
		default:
			throw new Exception("Uknown level task type: " + type);
		}
	}

	/// <summary>
	/// For the two-alias types it returns "jamCreated" and "underTileReleased", both of which
	/// GetTypeByAlias reads back to the same type. REMOVE_PIECE, REMOVE_GUM, REMOVE_LINE,
	/// REMOVE_TILE, REMOVE_SPIDERWEB and any other type without a case throw.
	/// </summary>
	protected string GetAliasByType(LevelTaskType type)
	{
		switch (type)
		{
		case LevelTaskType.REMOVE_COLOR:
			return "colorPieceRemoved";
		case LevelTaskType.SPREAD_JAM:
			return "jamCreated";
		case LevelTaskType.REMOVE_GOLDBAR:
			return "underTileReleased";
		case LevelTaskType.LOWER_INGRIDIENT:
			return "ingredientLowered";
		case LevelTaskType.RELEASE_INGRIDIENT:
			return "ingredientsReleased";
		case LevelTaskType.RELEASE_GUMJAR:
			return "fireflyReleased";
		case LevelTaskType.REMOVE_ARROW:
			return "arrowGathered";
		case LevelTaskType.REMOVE_BONUS:
			return "bonusRemoved";
		case LevelTaskType.RELEASE_DONUTS:
			return "donutsReleased";
		default:
			throw new Exception("Unknown level task type: " + type);
		}
	}

	/// <summary>
	/// "star" yields CROSS, and "any", null and unknown strings all yield NONE, so no input throws
	/// here.
	/// </summary>
	protected BonusType GetBonusType(string bonusType)
	{
		switch (bonusType)
		{
		case "blast":
			return BonusType.BLAST;
		case "star":
			return BonusType.CROSS;
		case "lightning":
			return BonusType.LIGHTNING;
		case "bomb":
			return BonusType.BOMB;
		case "any":
			return BonusType.NONE;
		case "accumulated_bomb":
			return BonusType.ACCUMULATED_BOMB;
		default:
			return BonusType.NONE;
		}
	}
}
