/*
 * Manages the level's one or two goals by binding two LDGoalPanel instances to entries 0 and 1 of
 * main.levelTasks. A toggle adds or removes the second task. Removing it, like resetting a goal,
 * goes through LDGoalPanel.CheckGoalPiecesRemoving, so field content for the old goal is cleared
 * only after confirmation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LDGoalsPanel : LDBasePanel
{
	[SerializeField]
	private Toggle twoGoalsToggle;
	[SerializeField]
	private LDGoalPanel goalPanel1;
	[SerializeField]
	private LDGoalPanel goalPanel2;
	/// <summary>
	/// When set, the next switch-off of the toggle skips the confirmation, the task removal and the
	/// hiding of the panel, and the flag resets itself.
	/// </summary>
	public static bool goalDeactivatedCheckDisabled;

	public override void Init(LDMain main)
	{
		base.Init(main);
		goalPanel1.Init(main);
		goalPanel2.Init(main);
		goalPanel2.gameObject.SetActive(false);
		twoGoalsToggle.onValueChanged.AddListener(SecondGoalStateChange);
	}

	public void SecondGoalStateChange(bool enabled)
	{
		if (enabled)
		{
			// The second panel always edits index 1, so an empty task is appended when only one
			// exists.
			if (main.levelTasks.Count == 1)
			{
				main.levelTasks.Add(new LevelTaskDataJson());
			}
			goalPanel2.gameObject.SetActive(true);
			goalPanel2.InitWithTask(main.levelTasks[1]);
		}
		else
		{
			if (goalDeactivatedCheckDisabled)
			{
				goalDeactivatedCheckDisabled = false;
				return;
			}
			LDGoalPanel.CheckGoalPiecesRemoving(main, goalPanel2.task.Type, delegate
			{
				if (main.levelTasks.Count > 1)
				{
					main.levelTasks.RemoveAt(1);
				}
				goalPanel2.gameObject.SetActive(false);
			});
		}
	}

	public void InitWithTasks(List<LevelTaskDataJson> tasks)
	{
		// Assigning isOn fires onValueChanged when the value changes, so this can run
		// SecondGoalStateChange before the panels are rebound below.
		twoGoalsToggle.isOn = tasks.Count == 2;
		goalPanel1.InitWithTask(tasks[0]);
		if (tasks.Count == 2)
		{
			goalPanel2.InitWithTask(tasks[1]);
		}
		else
		{
			goalPanel2.gameObject.SetActive(false);
		}
	}

	public void ReinitTasks()
	{
		goalPanel1.ReinitTask();
		if (twoGoalsToggle.isOn)
		{
			goalPanel2.ReinitTask();
		}
	}

	private void ResetGoal(int index)
	{
		switch (index)
		{
		case 1:
			if (main.levelTasks.Count == 2)
			{
				LDGoalPanel.CheckGoalPiecesRemoving(main, goalPanel2.task.Type, delegate
				{
					if (main.levelTasks.Count > 1)
					{
						main.levelTasks.RemoveAt(1);
						main.levelTasks.Add(new LevelTaskDataJson());
						goalPanel2.InitWithTask(main.levelTasks[1]);
					}
				});
			}
			break;
		case 0:
			LDGoalPanel.CheckGoalPiecesRemoving(main, goalPanel1.task.Type, delegate
			{
				// With tasks [A, B], removing A and appending a new N gives [B, N]: the old second
				// goal moves to the first panel, and the second panel gets the empty N.
				main.levelTasks.RemoveAt(0);
				main.levelTasks.Add(new LevelTaskDataJson());
				goalPanel1.InitWithTask(main.levelTasks[0]);
				if (main.levelTasks.Count > 1)
				{
					goalPanel2.InitWithTask(main.levelTasks[1]);
				}
			});
			break;
		}
	}

	public void DeleteGoalBtnClicked(int goalInd)
	{
		ResetGoal(goalInd);
	}
}
