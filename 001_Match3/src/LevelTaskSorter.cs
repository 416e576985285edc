/*
 * Orders level task types by a fixed priority table, with the highest priority first.
 */
using System.Collections.Generic;
using Match3;

public class LevelTaskSorter : Comparer<LevelTaskType>
{
	private static readonly Dictionary<LevelTaskType, int> TaskPriority = new Dictionary<LevelTaskType, int>
	{
		{ LevelTaskType.SPREAD_JAM, 100 },
		{ LevelTaskType.LOWER_INGRIDIENT, 300 },
		{ LevelTaskType.RELEASE_INGRIDIENT, 400 },
		{ LevelTaskType.REMOVE_GOLDBAR, 500 },
		{ LevelTaskType.REMOVE_ARROW, 800 },
		{ LevelTaskType.RELEASE_GUMJAR, 850 },
		{ LevelTaskType.REMOVE_COLOR, 1100 }
	};

	public static int GetTaskPriority(LevelTaskType levelTaskType)
	{
		if (TaskPriority.ContainsKey(levelTaskType))
		{
			return TaskPriority[levelTaskType];
		}
		return 0;
	}

	/// <summary>
	/// Higher priority sorts first, so REMOVE_COLOR (1100) precedes SPREAD_JAM (100). Types missing
	/// from the table get 0 and sort after every listed one.
	/// </summary>
	public override int Compare(LevelTaskType x, LevelTaskType y)
	{
		int taskPriority = GetTaskPriority(x);
		int taskPriority2 = GetTaskPriority(y);
		if (taskPriority > taskPriority2)
		{
			return -1;
		}
		if (taskPriority < taskPriority2)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Ascending test, the reverse direction of Compare: true when x has the lower priority.
	/// </summary>
	public static bool LessFunction(LevelTaskType x, LevelTaskType y)
	{
		return GetTaskPriority(x) < GetTaskPriority(y);
	}
}
