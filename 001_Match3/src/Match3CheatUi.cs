/*
 * Debug cheat overlay for a match-3 level. Initialize wires every button, clearing old listeners
 * first, so calling it again does not stack handlers. The mechanics panel picks a piece to place:
 * it stores a callback in Match3CheatHelper.OnSelectChipAction and shows that piece's icon on the
 * SelectedMechanic button. The global panel holds level-wide actions: turn counts, task amounts
 * driven through logic processes, reshuffle, toggle flags and game speed. Opening either panel
 * closes the other, and pressing F1 in Update runs the same win path as the Win button.
 */
using Weldavo.Core.Extensions;
using DG.Tweening;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Expeditions;
using Match3;
using System;
using UI;
using UI.Match3HelpUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

public class Match3CheatUi : UiBase, IAlwaysVisibleUI
{
	/// <summary>
	/// Static, so the flag is shared across instances. ToggleForceRandomSeedBtn flips it, and the
	/// button turns green while it is on.
	/// </summary>
	public static bool ForceRandomSeed = false;

	public Button ToggleMechanics;

	public Button ToggleGlobalCheats;

	public GameObject Panel_Mechanics;

	public GameObject Panel_GlobalCheats;

	public Button SelectedMechanic;

	[Header("Global")]
	public Button RestartCurrent;

	public Button WinCurrent;

	public Button ToTown;

	public Button ToLevelEditor;

	public Button InfiniteTurns;

	public Button LeftOneTurn;

	public Button LeftOneTaskAmount;

	public Button InfiniteTaskAmount;

	public Button Reshuffle;

	public Button DblClickDestroy;

	public InputField RandomSeed;

	public Button ForceRandom;

	public Button Speed100;

	public Button Speed110;

	public Button Speed115;

	public Button Speed120;

	public Button Speed125;

	public Button Speed130;

	[Header("Mechanics")]
	public Button NORMAL;

	public Button BOMB;

	public Button BLAST;

	public Button CROSS;

	public Button AccumulatedBomb;

	public Button Cookie;

	public Button Licorice;

	public Button LicoriceStatic;

	public Button AddMoves;

	public Button Chocolate;

	public Button Honey;

	public Button Block;

	public Button Gum;

	public Button Jar;

	public Button Bee;

	public Button Penguin;

	public Button PenguinOut;

	public Button Jam;

	public Button GumJar;

	public Button IceCream;

	public Button Owl;

	public void Initialize()
	{
		HidePanels();
		ToggleMechanics.onClick.RemoveAllListeners();
		// Opening the mechanics panel clears any previous selection and refreshes which
		// task-specific buttons appear. Every toggle, open or close, also starts a
		// SetSelectedChip_LogicProcess with IPoint.NAN.
		ToggleMechanics.onClick.AddListener(delegate
		{
			if (!Panel_Mechanics.activeSelf)
			{
				SetSelectedMechanic(null, null);
				HandleTaskSpecificBtns();
			}
			Panel_Mechanics.SetActive(!Panel_Mechanics.activeSelf);
			Panel_GlobalCheats.SetActive(value: false);
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
		});
		ToggleGlobalCheats.onClick.RemoveAllListeners();
		ToggleGlobalCheats.onClick.AddListener(delegate
		{
			// The seed field is refreshed from M3Core's current seed on every toggle, both when
			// opening and when closing.
			RandomSeed.text = M3Core.Instance._seed.ToString();
			Panel_GlobalCheats.SetActive(!Panel_GlobalCheats.activeSelf);
			Panel_Mechanics.SetActive(value: false);
			HandleDblClickDestroyBtn();
			HandleForceRandomSeedBtn();
		});
		InitMechanicBtn(NORMAL, Match3CheatHelper.CheatCreateNextColorNormalChip);
		InitMechanicBtn(BOMB, Match3CheatHelper.CheatCreateNextColorBombChip);
		InitMechanicBtn(BLAST, Match3CheatHelper.CheatCreateNextColorBlastChip);
		InitMechanicBtn(CROSS, Match3CheatHelper.CheatCreateNextColorCrossChip);
		InitMechanicBtn(AccumulatedBomb, Match3CheatHelper.CheatCreateAccumulatedBomb);
		InitMechanicBtn(Cookie, Match3CheatHelper.CheatCreateNextLevelCookie);
		InitMechanicBtn(Licorice, Match3CheatHelper.CheatCreateNextLevelLicorice);
		InitMechanicBtn(LicoriceStatic, Match3CheatHelper.CheatCreateNextLevelLicoriceStatic);
		InitMechanicBtn(AddMoves, Match3CheatHelper.CheatCreateNextLevelAddMoves);
		InitMechanicBtn(Chocolate, Match3CheatHelper.CheatCreateNextLevelChocolate);
		InitMechanicBtn(Honey, Match3CheatHelper.CheatCreateNextLevelHoney);
		InitMechanicBtn(Block, Match3CheatHelper.CheatCreateNextLevelBlock);
		InitMechanicBtn(Gum, Match3CheatHelper.CheatCreateNextLevelGum);
		InitMechanicBtn(Jar, Match3CheatHelper.CheatCreateJar);
		InitMechanicBtn(Bee, Match3CheatHelper.CheatCreateBee);
		InitMechanicBtn(Penguin, Match3CheatHelper.CheatCreatePenguin);
		InitMechanicBtn(PenguinOut, Match3CheatHelper.CheatCreatePenguinOut);
		InitMechanicBtn(Jam, Match3CheatHelper.CheatCreateTunerJam);
		InitMechanicBtn(GumJar, Match3CheatHelper.CheatCreateNextLevelGumJar);
		InitMechanicBtn(IceCream, Match3CheatHelper.CheatCreateNextColorIceCream);
		InitMechanicBtn(Owl, Match3CheatHelper.CheatCreateNextColorOwl);
		// The editor button is wired only in the level-editor load type; in any other mode it is
		// hidden.
		if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
		{
			ToLevelEditor.onClick.RemoveAllListeners();
			Button toLevelEditor = ToLevelEditor;
			UnityAction action = delegate
			{
				GameSession.FSM.SetState(new LevelLoaderState(GameSession, new LevelEditorState(GameSession), "LevelEditorScene", true, true));
			};
			toLevelEditor.onClick.AddListener(action);
		}
		else
		{
			((Component)ToLevelEditor).gameObject.SetActive(value: false);
		}
		SelectedMechanic.onClick.RemoveAllListeners();
		SelectedMechanic.onClick.AddListener(delegate
		{
			SetSelectedMechanic(null, null);
		});
		DblClickDestroy.onClick.RemoveAllListeners();
		DblClickDestroy.onClick.AddListener(ToggleDblClickDestroyBtn);
		ForceRandom.onClick.RemoveAllListeners();
		ForceRandom.onClick.AddListener(ToggleForceRandomSeedBtn);
		InitGlobal();
	}

	private void HidePanels()
	{
		Panel_Mechanics.SetActive(value: false);
		Panel_GlobalCheats.SetActive(value: false);
	}

	private void HandleDblClickDestroyBtn()
	{
		(DblClickDestroy.targetGraphic as Image).color = ((!Match3CheatHelper.IsDestroyByDblClickEnabled) ? Color.white : Color.green);
	}

	private void ToggleDblClickDestroyBtn()
	{
		Match3CheatHelper.IsDestroyByDblClickEnabled = !Match3CheatHelper.IsDestroyByDblClickEnabled;
		HandleDblClickDestroyBtn();
	}

	/// <summary>
	/// The closure captures btn, so selecting a mechanic copies the icon from the button that was
	/// clicked.
	/// </summary>
	private void InitMechanicBtn(Button btn, Action<IPoint> callback)
	{
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(delegate
		{
			SetSelectedMechanic(callback, ((Component)btn).gameObject);
		});
	}

	private void InitGlobal()
	{
		LeftOneTurn.onClick.RemoveAllListeners();
		// Turn cheats set the count directly to 1 or int.MaxValue and then close both panels.
		LeftOneTurn.onClick.AddListener(delegate
		{
			M3Core.Instance.TurnsManager.CheatSetTurnCount(1);
			HidePanels();
		});
		InfiniteTurns.onClick.RemoveAllListeners();
		InfiniteTurns.onClick.AddListener(delegate
		{
			M3Core.Instance.TurnsManager.CheatSetTurnCount(int.MaxValue);
			HidePanels();
		});
		LeftOneTaskAmount.onClick.RemoveAllListeners();
		LeftOneTaskAmount.onClick.AddListener(delegate
		{
			// Each task changes by -(Amount - 1), leaving one unit. For example, Amount 12 gives a
			// change of -11, leaving 1. Unlike the turn cheats, this leaves the panels open.
			M3Core.Instance.LevelTasksProgress.GetTasks().Do(delegate(LevelTaskProgressBase task)
			{
				M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(task, -(task.Amount - 1)));
			});
		});
		InfiniteTaskAmount.onClick.RemoveAllListeners();
		InfiniteTaskAmount.onClick.AddListener(delegate
		{
			M3Core.Instance.LevelTasksProgress.GetTasks().Do(delegate(LevelTaskProgressBase task)
			{
				// The added value is int.MaxValue / 2 (1073741823), so any amount up to that size
				// can take it without exceeding int range.
				M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(task, int.MaxValue / 2));
			});
		});
		Reshuffle.onClick.RemoveAllListeners();
		Reshuffle.onClick.AddListener(delegate
		{
			Match3CheatHelper.CheatReshuffle();
		});
		RestartCurrent.onClick.RemoveAllListeners();
		RestartCurrent.onClick.AddListener(RestartCurrentLevel);
		ToTown.onClick.RemoveAllListeners();
		ToTown.onClick.AddListener(ExitLevel);
		WinCurrent.onClick.RemoveAllListeners();
		WinCurrent.onClick.AddListener(delegate
		{
			OnWinClick();
			HidePanels();
		});
		Speed100.onClick.RemoveAllListeners();
		Speed100.onClick.AddListener(SetSpeed100);
		Speed110.onClick.RemoveAllListeners();
		Speed110.onClick.AddListener(SetSpeed110);
		Speed115.onClick.RemoveAllListeners();
		Speed115.onClick.AddListener(SetSpeed115);
		Speed120.onClick.RemoveAllListeners();
		Speed120.onClick.AddListener(SetSpeed120);
		Speed125.onClick.RemoveAllListeners();
		Speed125.onClick.AddListener(SetSpeed125);
		Speed130.onClick.RemoveAllListeners();
		Speed130.onClick.AddListener(SetSpeed130);
	}

	/// <summary>
	/// Each task is queued under an empty root as a serial step that subtracts its full Amount.
	/// Tasks at 5 and 3 become 0 one after the other, and the single root is started once. Being
	/// static, it is also called from Update on F1.
	/// </summary>
	private static void OnWinClick()
	{
		EmptyProcess rootProcess = new EmptyProcess();
		M3Core.Instance.LevelTasksProgress.GetTasks().Do(delegate(LevelTaskProgressBase task)
		{
			ChangeLevelTaskValue_Immidiate_LogicProcess iProcess = new ChangeLevelTaskValue_Immidiate_LogicProcess(task, -task.Amount);
			rootProcess.EnqueueNextSerialProcess(iProcess);
		});
		M3Core.Instance.ProcessManager.StartLogicProcess(rootProcess);
	}

	private void ExitLevel()
	{
		// Leaving goes through the exit window event instead of switching state directly.
		UIEventManager.OnEvent(new OpenExitWindowEvent());
		HidePanels();
	}

	/// <summary>
	/// Time.timeScale scales all scaled game time, so 1.3 runs time-driven animation 30% faster; 1
	/// restores normal speed.
	/// </summary>
	private void SetSpeed100()
	{
		Time.timeScale = 1f;
	}

	private void SetSpeed110()
	{
		Time.timeScale = 1.1f;
	}

	private void SetSpeed115()
	{
		Time.timeScale = 1.15f;
	}

	private void SetSpeed120()
	{
		Time.timeScale = 1.2f;
	}

	private void SetSpeed125()
	{
		Time.timeScale = 1.25f;
	}

	private void SetSpeed130()
	{
		Time.timeScale = 1.3f;
	}

	/// <summary>
	/// Each button shows only when the helper reports the matching task type. This runs only when
	/// the mechanics panel opens, not on every frame.
	/// </summary>
	private void HandleTaskSpecificBtns()
	{
		HandleBeeBtn();
		HandlePenguinBtns();
		HandleJamBtn();
		HandleGumJarBtn();
	}

	private void HandleGumJarBtn()
	{
		((Component)GumJar).gameObject.SetActive(Match3CheatHelper.IsGumJarLevelTask());
	}

	private void HandleBeeBtn()
	{
		((Component)Bee).gameObject.SetActive(Match3CheatHelper.IsBeeLevelTask());
	}

	private void HandlePenguinBtns()
	{
		((Component)Penguin).gameObject.SetActive(Match3CheatHelper.IsPenguinLevelTask());
		((Component)PenguinOut).gameObject.SetActive(Match3CheatHelper.IsPenguinLevelTask());
	}

	private void HandleJamBtn()
	{
		((Component)IceCream).gameObject.SetActive(Match3CheatHelper.IsIceCreamLevelTask());
	}

	/// <summary>
	/// Passing null for both arguments clears the selection: no sprite, a fully transparent color
	/// and a null callback.
	/// </summary>
	private void SetSelectedMechanic(Action<IPoint> callback, GameObject btn)
	{
		Sprite sprite = null;
		Color color = new Color(0f, 0f, 0f, 0f);
		if ((UnityEngine.Object)btn != null)
		{
			// The icon comes from the first Image under the clicked button's first child. If none
			// is found, the display stays cleared, but the callback is still set.
			Image componentInChildren = ((Component)btn.transform.GetChild(0)).GetComponentInChildren<Image>();
			if ((UnityEngine.Object)componentInChildren != null)
			{
				sprite = componentInChildren.sprite;
				color = Color.white;
			}
		}
		((Component)((Component)SelectedMechanic).transform.GetChild(0)).GetComponent<Image>().sprite = sprite;
		((Component)((Component)SelectedMechanic).transform.GetChild(0)).GetComponent<Image>().color = color;
		// Match3CheatHelper reads this as the action to run on a chosen board point; null disables
		// placement.
		Match3CheatHelper.OnSelectChipAction = callback;
	}

	private void RestartCurrentLevel()
	{
		HidePanels();
	}

	public void ShowTechnicDescriptionUI()
	{
		HidePanels();
		// Both help windows close the cheat panels before opening, and reuse any existing UI
		// through GetOrCreateUi.
		UiManager.GetOrCreateUi<Match3HelpUI>(GameSession).Initialize().ShowWindow();
	}

	public void ShowTechnicsLibraryUI()
	{
		HidePanels();
		UiManager.GetOrCreateUi<UI.MechanicsUI.MechanicsLibraryUI>(GameSession).Initialize().ShowWindow();
	}

	private void HandleForceRandomSeedBtn()
	{
		(ForceRandom.targetGraphic as Image).color = ((!ForceRandomSeed) ? Color.white : Color.green);
	}

	private void ToggleForceRandomSeedBtn()
	{
		ForceRandomSeed = !ForceRandomSeed;
		HandleForceRandomSeedBtn();
	}

	protected virtual void Update()
	{
		// The F1 shortcut wins the level without hiding the panels, unlike the Win button.
		if (Input.GetKeyDown(KeyCode.F1))
		{
			OnWinClick();
		}
	}
}
