/*
 * Edits one level goal by showing the sub-panel and icon that match the goal's task type and
 * letting the user cycle through the supported types. Init fills two maps keyed by task type, and
 * InitWithTask hides every panel and icon before showing the pair for the current type. Next and
 * previous steps go through CheckGoalPiecesRemoving, which may ask for confirmation and clear
 * field content tied to the old type before the type is changed. A sibling instance, anotherGoal,
 * is checked so that two visible goals do not normally share a type.
 */
using System;
using Match3;
using UnityEngine;

public class LDGoalPanel : LDBasePanel
{
	[Serializable]
	public class GoalPanelByType : SerializableDictionary<LevelTaskType, LDBaseGoalPanel>
	{
	}

	[Serializable]
	public class GoalIconByType : SerializableDictionary<LevelTaskType, GameObject>
	{
	}

	[SerializeField]
	private LDChangeGoalButton changeGoalButton;
	[SerializeField]
	private LDGoalPanel anotherGoal;
	[SerializeField]
	private GameObject piecesIcon;
	[SerializeField]
	private GameObject beeIcon;
	[SerializeField]
	private GameObject underTileIcon;
	[SerializeField]
	private GameObject ingridientIcon;
	[SerializeField]
	private GameObject gumJarIcon;
	[SerializeField]
	private GameObject jamIcon;
	[SerializeField]
	private GameObject iceCreamIcon;
	[SerializeField]
	private GameObject bonusesIcon;
	[SerializeField]
	private GameObject donutsIcon;
	[SerializeField]
	private LDPiecesGoalPanel piecesGoalPanel;
	[SerializeField]
	private LDBeeGoalPanel beeGoalPanel;
	[SerializeField]
	private LDUnderTileGoalPanel underTileGoalPanel;
	[SerializeField]
	private LDIngridientGoalPanel ingridientGoalPanel;
	[SerializeField]
	private LDJamGoalPanel jamGoalPanel;
	[SerializeField]
	private LDGumJarGoalPanel gumJarGoalPanel;
	[SerializeField]
	private LDIceCreamGoalPanel iceCreamGoalPanel;
	[SerializeField]
	private LDBonusesGoalPanel bonusesGoalPanel;
    [SerializeField]
    private LDDonutBoxGoalPanel donutBoxGoalPanel;

	/// <summary>
	/// The insertion order in Init sets the cycling order, because NextGoal and PrevGoal step
	/// through Keys by index.
	/// </summary>
	private GoalPanelByType panelsByType = new GoalPanelByType();
	private GoalIconByType iconsByType = new GoalIconByType();
	/// <summary>
	/// This task object is shared with the caller: NextGoal and PrevGoal write its Type in place
	/// rather than replacing the object.
	/// </summary>
	public LevelTaskDataJson task;

	public override void Init(LDMain main)
	{
		base.Init(main);
		changeGoalButton.Init(PrevGoal, NextGoal);
		piecesGoalPanel.Init(main);
		beeGoalPanel.Init(main);
		underTileGoalPanel.Init(main);
		ingridientGoalPanel.Init(main);
		jamGoalPanel.Init(main);
		gumJarGoalPanel.Init(main);
		iceCreamGoalPanel.Init(main);
		bonusesGoalPanel.Init(main);
		donutBoxGoalPanel.Init(main);
		// Nine types get a panel here. Types absent from this map, such as REMOVE_LINE, have no
		// panel or icon and are never reached by cycling.
		panelsByType.Add(LevelTaskType.REMOVE_COLOR, piecesGoalPanel);
		panelsByType.Add(LevelTaskType.LOWER_INGRIDIENT, ingridientGoalPanel);
		panelsByType.Add(LevelTaskType.RELEASE_INGRIDIENT, beeGoalPanel);
		panelsByType.Add(LevelTaskType.REMOVE_GOLDBAR, underTileGoalPanel);
		panelsByType.Add(LevelTaskType.RELEASE_GUMJAR, gumJarGoalPanel);
		panelsByType.Add(LevelTaskType.SPREAD_JAM, jamGoalPanel);
		panelsByType.Add(LevelTaskType.REMOVE_ARROW, iceCreamGoalPanel);
		panelsByType.Add(LevelTaskType.REMOVE_BONUS, bonusesGoalPanel);
        panelsByType.Add(LevelTaskType.RELEASE_DONUTS,donutBoxGoalPanel);
        iconsByType.Add(LevelTaskType.REMOVE_COLOR, piecesIcon);
		iconsByType.Add(LevelTaskType.LOWER_INGRIDIENT, ingridientIcon);
		iconsByType.Add(LevelTaskType.RELEASE_INGRIDIENT, beeIcon);
		iconsByType.Add(LevelTaskType.REMOVE_GOLDBAR, underTileIcon);
		iconsByType.Add(LevelTaskType.RELEASE_GUMJAR, gumJarIcon);
		iconsByType.Add(LevelTaskType.SPREAD_JAM, jamIcon);
		iconsByType.Add(LevelTaskType.REMOVE_ARROW, iceCreamIcon);
		iconsByType.Add(LevelTaskType.REMOVE_BONUS, bonusesIcon);
        iconsByType.Add(LevelTaskType.RELEASE_DONUTS, donutsIcon);
    }

	public void InitWithTask(LevelTaskDataJson task)
	{
		this.task = task;
		// Every panel and icon is reset first, so a type switch never leaves the previous type's
		// panel or icon showing.
		panelsByType.Values.ForEach(delegate(LDBaseGoalPanel a)
		{
			a.Close();
		});
		iconsByType.Values.ForEach(delegate(GameObject a)
		{
			a.SetActive(false);
		});
		panelsByType[task.Type].InitWithTask(task);
		iconsByType[task.Type].SetActive(true);
	}

	/// <summary>
	/// Refreshes the current type's panel from the same task object without changing which panel or
	/// icon is visible.
	/// </summary>
	public void ReinitTask()
	{
		panelsByType[task.Type].InitWithTask(task);
	}

	public void NextGoal()
	{
		CheckGoalPiecesRemoving(main, task.Type, delegate
		{
			// Wraps past the end: from RELEASE_DONUTS at index 8, the next index is 9, which
			// becomes 0 (REMOVE_COLOR).
			int num = panelsByType.Keys.IndexOf(task.Type) + 1;
			if (num >= panelsByType.Keys.Count)
			{
				num = 0;
			}
			// If the other goal is visible and already uses the candidate type, the candidate is
			// skipped once. REMOVE_COLOR and REMOVE_BONUS are exempt, so both goals may share
			// those. Example: the current type is REMOVE_BONUS at 7 and the other goal is
			// RELEASE_DONUTS, so candidate 8 is skipped and 9 wraps to 0.
			if (anotherGoal.gameObject.activeSelf && panelsByType.Keys[num] != LevelTaskType.REMOVE_COLOR && panelsByType.Keys[num] != LevelTaskType.REMOVE_BONUS && panelsByType.Keys[num] == anotherGoal.task.Type)
			{
				num++;
				if (num >= panelsByType.Keys.Count)
				{
					num = 0;
				}
			}
			// The type changes only inside this callback, so until the confirmation is given the
			// goal keeps its old type.
			task.Type = panelsByType.Keys[num];
			InitWithTask(task);
		});
	}

	public void PrevGoal()
	{
		CheckGoalPiecesRemoving(main, task.Type, delegate
		{
			// Mirrors NextGoal: stepping back from index 0 wraps to the last key, and a clash with
			// the other visible goal moves one more step back, wrapping again if needed.
			int num = panelsByType.Keys.IndexOf(task.Type) - 1;
			if (num < 0)
			{
				num = panelsByType.Keys.Count - 1;
			}
			if (anotherGoal.gameObject.activeSelf && panelsByType.Keys[num] != LevelTaskType.REMOVE_COLOR && panelsByType.Keys[num] != LevelTaskType.REMOVE_BONUS && panelsByType.Keys[num] == anotherGoal.task.Type)
			{
				num--;
				if (num < 0)
				{
					num = panelsByType.Keys.Count - 1;
				}
			}
			task.Type = panelsByType.Keys[num];
			InitWithTask(task);
		});
	}

	/// <summary>
	/// Runs confirmedAction only after the field content belonging to taskType has been handled. If
	/// the level holds such content, a confirmation window opens whose action clears it, refreshes
	/// the field and then calls confirmedAction; if there is none, confirmedAction runs at once.
	/// Callers pass the type being left, not the one being chosen.
	/// </summary>
	public static void CheckGoalPiecesRemoving(LDMain main, LevelTaskType taskType, Action confirmedAction)
	{
		switch (taskType)
		{
		case LevelTaskType.LOWER_INGRIDIENT:
			if (main.levelParameters.IngridientsContainsLowering())
			{
				Action action2 = delegate
				{
					main.levelParameters.IngridientsClearLowering();
					main.RefreshField();
					confirmedAction();
				};
				// Nothing is cleared until the window invokes action2, and RefreshField runs
				// before confirmedAction.
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action2, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		case LevelTaskType.RELEASE_GUMJAR:
			if (!main.levelParameters.FirefliesIsEmpty())
			{
				Action action3 = delegate
				{
					main.levelParameters.InitFirefliesPattern();
					main.RefreshField();
					confirmedAction();
				};
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action3, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		case LevelTaskType.RELEASE_INGRIDIENT:
			if (main.levelParameters.IngridientsContainsBees())
			{
				Action action4 = delegate
				{
					main.levelParameters.IngridientsClearBees();
					main.RefreshField();
					confirmedAction();
				};
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action4, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		// Colour goals switch without any check or confirmation.
		case LevelTaskType.REMOVE_COLOR:
			confirmedAction();
			break;
		case LevelTaskType.REMOVE_GOLDBAR:
			// Either ice tiles or undertiles trigger the prompt, and confirming clears both kinds
			// together.
			if (!main.levelParameters.IceTilesIsEmpty() || !main.levelParameters.UndertilesIsEmpty())
			{
				Action action5 = delegate
				{
					main.levelParameters.TilesClearIce();
					main.levelParameters.InitUndertilesPattern();
					main.RefreshField();
					confirmedAction();
				};
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action5, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		case LevelTaskType.SPREAD_JAM:
			if (!main.levelParameters.JamTilesIsEmpty())
			{
				Action action6 = delegate
				{
					main.levelParameters.TilesClearJam();
					main.RefreshField();
					confirmedAction();
				};
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action6, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		case LevelTaskType.REMOVE_ARROW:
			if (main.levelParameters.ModifyersContainsIceCream())
			{
				Action action7 = delegate
				{
					main.levelParameters.ModifyersClearIceCream();
					main.RefreshField();
					confirmedAction();
				};
				main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action7, "All current goal settings will be cleared!"));
			}
			else
			{
				confirmedAction();
			}
			break;
		// Bonus goals also pass straight through without a prompt.
		case LevelTaskType.REMOVE_BONUS:
			confirmedAction();
			break;

        case LevelTaskType.RELEASE_DONUTS:
            if (main.levelParameters.HaveDonutBoxes())
            {
                Action action = delegate
                {
                    main.levelParameters.ClearDonutBoxes();
                    main.RefreshField();
                    confirmedAction();
                };
                main.OpenWindow(LDWindowType.CommandConfirmationWindow, new LDCommandConfirmationModel(action, "All current goal settings will be cleared!"));
            }
            else
            {
                confirmedAction();
            }
            break;
        // For these types, and for any type not listed, confirmedAction is never invoked, so the
        // caller's follow-up steps do not run.
        case LevelTaskType.REMOVE_LINE:
		case LevelTaskType.REMOVE_TILE:
		case LevelTaskType.REMOVE_SPIDERWEB:
		case LevelTaskType.REMOVE_WAX:
			break;
        }
	}
}
