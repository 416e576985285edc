/*
 * Goal panel with two toggles. The goal toggle opens the undertile modifier panel and the tile
 * toggle opens the tile modifier panel, and each closes modifier panels when switched off. Neither
 * passes the task. Close also resets the tile toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDUnderTileGoalPanel : LDBaseGoalPanel
{
    [SerializeField]
    private Toggle tileToggle;

    public override void Init(LDMain main)
    {
        base.Init(main);

        tileToggle.onValueChanged.AddListener(SetTile);
    }

    public void SetTile(bool enabled)
    {
        if (enabled)
        {
            main.OpenModifyerPanel(LDModifyerPanelType.Tile);
        }
        else
        {
            main.CloseModifyerPanels();
        }
    }

    public override void SetGoal(bool enabled)
    {
        if (enabled)
        {
            main.OpenModifyerPanel(LDModifyerPanelType.Undertile);
        }
        else
        {
            main.CloseModifyerPanels();
        }
    }

    public override void Close()
    {
        base.Close();
        tileToggle.isOn = false;
    }
}
