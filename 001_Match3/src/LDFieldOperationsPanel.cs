/*
 * Turns the two editing toggles into command selections on LDMain, and offers buttons that start a
 * new level or call ShowBeesAndUndertiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDFieldOperationsPanel : LDBasePanel
{
	[SerializeField]
	private Toggle changeCellStateToggle;
	[SerializeField]
	private Toggle clearCellToggle;

	public override void Init(LDMain main)
	{
		base.Init(main);
		changeCellStateToggle.onValueChanged.AddListener(ChangeCellState);
		clearCellToggle.onValueChanged.AddListener(ClearCell);
	}

	/// <summary>
	/// Only the switch-on event selects the command; switching a toggle off leaves the current
	/// command unchanged.
	/// </summary>
	public void ChangeCellState(bool enabled)
	{
		if (enabled)
		{
			base.main.SelectCommand(LDCommandType.AddCell, null);
		}
	}

	public void ClearCell(bool enabled)
	{
		if (enabled)
		{
			base.main.SelectCommand(LDCommandType.ClearCell, null);
		}
	}

	[UICallback]
	public void WipeField()
	{
		main.NewLevel();
	}

	[UICallback]
	public void HideHoney()
	{
		main.ShowBeesAndUndertiles();
	}
}
