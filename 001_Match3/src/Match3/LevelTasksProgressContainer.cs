/*
 * Holds all goals of the current level and routes board events to each of them. The constructor
 * builds every task from the level data and stores that task's petard target selector and spoon
 * highlight checker. These go in lists kept index-aligned with the task list. A separate
 * uncompleted list starts with every task and loses a task when it reports, through
 * OnTaskWillBeCompletedAfterAnim, that its predicted count hit zero. Target choice and spoon
 * highlighting read that list, and once every task is predicted complete, input is disabled.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using DG.Tweening;
using Match3;
using UnityEngine;

namespace Match3
{
	public class LevelTasksProgressContainer
	{
		/// <summary>
		/// Index i in these three lists belongs to the same task; they are only filled in the
		/// constructor, which keeps them aligned.
		/// </summary>
		private readonly List<LevelTaskProgressBase> tasks;
		private readonly List<PetardTargetSelectorBase> petardTargetSelectors;
		private readonly List<SpoonHighlightCheckerBase> spoonHighlightCheckers;

		/// <summary>
		/// Holds the tasks whose predicted count is still above zero; entries are removed and never
		/// added back.
		/// </summary>
		private List<LevelTaskProgressBase> uncompletedTasks;

		public LevelTasksProgressContainer(GameData gameData, ILevelStructure levelStructure)
		{
			tasks = new List<LevelTaskProgressBase>();
			petardTargetSelectors = new List<PetardTargetSelectorBase>();
			spoonHighlightCheckers = new List<SpoonHighlightCheckerBase>();
			uncompletedTasks = new List<LevelTaskProgressBase>();

			var data = levelStructure.GetLevelTasksData();
			foreach (var taskData in data.tasks)
			{
				var task = LevelTaskProgressBase.CreateLevelTaskProgress(gameData, taskData);
				tasks.Add(task);
				petardTargetSelectors.Add(task.GetPetardTargetSelector());
				spoonHighlightCheckers.Add(task.GetSpoonHighlightChecker());
				uncompletedTasks.Add(task);
			}
		}

		/// <summary>
		/// A special selector wins if any uncompleted task offers one for this position, with one
		/// picked at random if there are several. Otherwise a task is chosen: any task when none is
		/// left, the sole one when one is left, and a random one when the uncompleted tasks are all
		/// color tasks or none are. In every other case, the first non-color task is chosen. For
		/// uncompleted [RemoveColorPiece, RemoveTile] that gives the RemoveTile selector.
		/// </summary>
		public PetardTargetSelectorBase GetCurPetardTargetSelector(IPoint pos, bool canSelectPetard)
		{
			var specialTargetSelectors = new List<PetardTargetSelectorBase>();
			for (var i = 0; i < petardTargetSelectors.Count; i++)
			{
				if (uncompletedTasks.Contains(tasks[i]))
				{
					var petardTargetSelector = petardTargetSelectors[i];
					if (petardTargetSelector != null && petardTargetSelector.CanUseSpecialTargetsSelector(pos, canSelectPetard))
						specialTargetSelectors.Add(petardTargetSelector);
				}
			}

			if (specialTargetSelectors.Count > 0)
				return specialTargetSelectors.UnityRandomElement();

			LevelTaskProgressBase levelTask;
			if (uncompletedTasks.Count == 0)
			{
				levelTask = GetRandomElement(tasks);
			}
			else if (uncompletedTasks.Count == 1)
			{
				levelTask = uncompletedTasks[0];
			}
			else if (uncompletedTasks.All(a => a is LevelTaskProgress_RemoveColorPiece))
			{
				levelTask = GetRandomElement(uncompletedTasks);
			}
			else if (!uncompletedTasks.Any_iter(a => a is LevelTaskProgress_RemoveColorPiece))
			{
				levelTask = GetRandomElement(uncompletedTasks);
			}
			else
			{
				levelTask = uncompletedTasks.FirstOrDefault(a => !(a is LevelTaskProgress_RemoveColorPiece));
			}

			var ind = tasks.IndexOf(levelTask);
			return petardTargetSelectors[ind];
		}

		/// <summary>
		/// Returns default for a null or empty sequence; otherwise the index comes from the game's
		/// shared random source.
		/// </summary>
		private T GetRandomElement<T>(IEnumerable<T> list)
		{
			if (list == null || list.Count() == 0)
				return default(T);
			return list.ElementAt(M3Core.Instance.Random.NextRange(0, list.Count()));
		}

		public bool OnChipModelDestroyed(ChipModelBase model)
		{
			return tasks.Any_iter(a => a.OnChipModelDestroyed(model));
		}

		public void OnUndertileDestroyed(UndertileObject obj)
		{
			tasks.Do_iter(a => a.OnUndertileDestroyed(obj));
		}

		public void OnMatch(MatchInfo match)
		{
			tasks.Do_iter(a => a.OnMatch(match));
		}

		public void OnTileHit()
		{
			tasks.Do_iter(a => a.OnTileHit());
		}

		public void OnWaxRemoved()
		{
			tasks.Do_iter(a => a.OnWaxRemoved());
		}

		public void OnWaxCreated()
		{
			tasks.Do_iter(a => a.OnWaxCreated());
		}
		
		public void OnJamSpreaded()
		{
			tasks.Do_iter(a => a.OnJamSpreaded());
		}
		
		public void OnSpiderWebCreated()
		{
			tasks.Do_iter(a => a.OnSpiderWebCreated());
		}

		public void OnGumJarHitted(ChipModelGumJar model)
		{
			tasks.Do_iter(a => a.OnGumJarHitted(model));
		}
		
		public void OnDonutBoxHitted(ChipModelDonutBox model)
		{
			tasks.Do_iter(a => a.OnDonutBoxHitted(model));
		}

		/// <summary>
		/// The level is done only when every task's settled count is zero.
		/// </summary>
		public bool IsComplete()
		{
			return tasks.All(a => a.IsComplete());
		}

		public bool WillBeCompletedAfterAnim()
		{
			return tasks.All(a => a.IsComplete() || a.WillBeCompletedAfterAnim());
		}

		public T GetTask<T>() where T : LevelTaskProgressBase
		{
			var task = tasks.FirstOrDefault(a => a is T);
			if (task != null)
				return (T)task;
			return null;
		}

		public int GetTasksCount()
		{
			return tasks.Count;
		}

		public LevelTaskProgressBase GetTask(int ind)
		{
			return tasks[ind];
		}

		/// <summary>
		/// Returns the internal list itself, so changes made by callers affect the container.
		/// </summary>
		public List<LevelTaskProgressBase> GetTasks()
		{
			return tasks;
		}

		public IEnumerable<LevelTaskProgressBase> GetSortedTasks()
		{
			return tasks.SortBy((taskData, levelTaskData) => LevelTaskSorter.LessFunction(taskData.TaskData.Type, levelTaskData.TaskData.Type), false);
		}

		/// <summary>
		/// A task calls this as its prediction reaches zero; when every task is predicted complete,
		/// a logic process is started to disable input.
		/// </summary>
		public void OnTaskWillBeCompletedAfterAnim(LevelTaskProgressBase task)
		{
			uncompletedTasks.Remove(task);
			if (tasks.All(a => a.WillBeCompletedAfterAnim()))
				M3Core.Instance.ProcessManager.StartLogicProcess(new DisableInput_LogicProcess());
		}

		public int GetPercentComplete(int taskInd)
		{
			if (taskInd >= tasks.Count)
				return 0;
			return tasks[taskInd].GetProgressPercents();
		}

		/// <summary>
		/// Only exactly two tasks are averaged, as in (80 + 40) / 2 = 60. Any other count reports
		/// task 0 alone, and zero tasks give 0.
		/// </summary>
		public int GetPercentComplete()
		{
			if (tasks.Count == 2)
				return (GetPercentComplete(0) + GetPercentComplete(1)) / 2;
			return GetPercentComplete(0);
		}

		/// <summary>
		/// Indexes at or past the end of the list give 0 instead of throwing.
		/// </summary>
		public int GetDestroyLeft(int taskInd)
		{
			if (taskInd >= tasks.Count)
				return 0;
			return tasks[taskInd].CalculateDestroyLeft();
		}

		/// <summary>
		/// Highlighting is allowed only when at most one task is uncompleted, and then only if that
		/// task's checker allows it.
		/// </summary>
		public bool CanHighlightSpoon()
		{
			if (uncompletedTasks.Count > 1)
				return false;
			for (var i = 0; i < spoonHighlightCheckers.Count; i++)
				if (uncompletedTasks.Contains(tasks[i]) && spoonHighlightCheckers[i] != null && spoonHighlightCheckers[i].CanHighlight())
					return true;
			return false;
		}
	}
}
