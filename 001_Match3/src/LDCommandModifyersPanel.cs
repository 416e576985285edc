/*
 * Routes a modifier-panel type to the one editor sub-panel that handles it, so that at most one of
 * the twenty sub-panels is open at a time. Init builds the type-to-panel map, gives every
 * sub-panel the shared LDMain and then closes them all. OpenPanel later closes everything again
 * before opening the requested panel with its parameter. Init must run before CloseAll or
 * OpenPanel, since both read the map it creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class LDCommandModifyersPanel : LDBasePanel
{
	[SerializeField]
	private LDAddMovesModifyersPanel addMovesModifyersPanel;
	[SerializeField]
	private LDBlockModifyersPanel blockModifyersPanel;
	[SerializeField]
	private LDChocolateModifyersPanel chocolateModifyersPanel;
	[SerializeField]
	private LDCookieModifyersPanel cookieModifyersPanel;
	[SerializeField]
	private LDFlowerbedModifyersPanel flowerbedModifyersPanel;
	[SerializeField]
	private LDGumJarGoalModifyersPanel gumJarModifyersPanel;
	[SerializeField]
	private LDGumModifyersPanel gumModifyersPanel;
	[SerializeField]
	private LDHoneyModifyersPanel honeyModifyersPanel;
	[SerializeField]
	private LDJarModifyersPanel jarModifyersPanel;
	[SerializeField]
	private LDLiquoriceModifyersPanel liquoriceModifyersPanel;
	[SerializeField]
	private LDLiquoriceStaticModifyersPanel liquoriceStaticModifyersPanel;
	[SerializeField]
	private LDPiecesGoalColorModifyersPanel piecesGoalColorModifyersPanel;
	[SerializeField]
	private LDUndertileGoalModifyersPanel undertileModifyersPanel;
	[SerializeField]
	private LDTileModifyersPanel tileModifyersPanel;
	[SerializeField]
	private LDWallModifyersPanel wallModifyersPanel;
	[SerializeField]
	private LDBlanketModifyersPanel blanketModifyersPanel;
	[SerializeField]
	private LDBirdModifyersPanel birdModifyersPanel;
	[SerializeField]
	private LDBonusesGoalBonusModifyersPanel bonusesGoalBonusModifyersPanel;
	[SerializeField]
	private LDPenguinsModifyersPanel penguinsModifyersPanel;
    [SerializeField]
    private LDDoughModifyersPanel doughModifyersPanel;
	/// <summary>
	/// Filled only in Init, with one entry per modifier type, each pointing at one of the
	/// serialized sub-panels above.
	/// </summary>
	private Dictionary<LDModifyerPanelType, LDBaseLeveledModifyersPanel> panelDict;

	public override void Init(LDMain main)
	{
		base.Init(main);
		// The collection initializer adds each entry through Add, so listing a type twice throws
		// ArgumentException when Init runs. A type left out here cannot be opened later.
		panelDict = new Dictionary<LDModifyerPanelType, LDBaseLeveledModifyersPanel>
		{
			{
				LDModifyerPanelType.AddMoves,
				addMovesModifyersPanel
			},
			{
				LDModifyerPanelType.Block,
				blockModifyersPanel
			},
			{
				LDModifyerPanelType.Chocolate,
				chocolateModifyersPanel
			},
			{
				LDModifyerPanelType.Cookie,
				cookieModifyersPanel
			},
			{
				LDModifyerPanelType.Flowerbed,
				flowerbedModifyersPanel
			},
			{
				LDModifyerPanelType.GumJar,
				gumJarModifyersPanel
			},
			{
				LDModifyerPanelType.Gum,
				gumModifyersPanel
			},
			{
				LDModifyerPanelType.Honey,
				honeyModifyersPanel
			},
			{
				LDModifyerPanelType.Jar,
				jarModifyersPanel
			},
			{
				LDModifyerPanelType.Liquorice,
				liquoriceModifyersPanel
			},
			{
				LDModifyerPanelType.LiquoriceStatic,
				liquoriceStaticModifyersPanel
			},
			{
				LDModifyerPanelType.PiecesGoal,
				piecesGoalColorModifyersPanel
			},
			{
				LDModifyerPanelType.Undertile,
				undertileModifyersPanel
			},
			{
				LDModifyerPanelType.Tile,
				tileModifyersPanel
			},
			{
				LDModifyerPanelType.Wall,
				wallModifyersPanel
			},
			{
				LDModifyerPanelType.Blanket,
				blanketModifyersPanel
			},
			{
				LDModifyerPanelType.Bird,
				birdModifyersPanel
			},
			{
				LDModifyerPanelType.BonusesGoal,
				bonusesGoalBonusModifyersPanel
			},
			{
				LDModifyerPanelType.Penguins,
				penguinsModifyersPanel
			},
            {
                LDModifyerPanelType.Dough,
                doughModifyersPanel
            }
        };
		// Each sub-panel receives the same LDMain as this panel before it is first closed or
		// opened.
		foreach (LDBaseLeveledModifyersPanel value in panelDict.Values)
		{
			value.Init(main);
		}
		// Leaves every sub-panel hidden until OpenPanel is called.
		CloseAll();
	}

	public void CloseAll()
	{
		foreach (LDBaseLeveledModifyersPanel value in panelDict.Values)
		{
			value.Close();
		}
	}

	/// <summary>
	/// Closing all panels first keeps exactly one sub-panel visible, and param is handed unchanged
	/// to that panel's Open. A type with no map entry makes the indexer throw KeyNotFoundException,
	/// after all panels have already been closed.
	/// </summary>
	public void OpenPanel(LDModifyerPanelType type, object param)
	{
		CloseAll();
		panelDict[type].Open(param);
	}
}
