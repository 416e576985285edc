/*
 * Turns toggles for static board elements into editor actions. Init subscribes one handler per
 * toggle. Most handlers open a modifier panel for their element type with no parameter, while the
 * generator and teleport toggles select a placement command directly. Handlers ignore their bool,
 * so a toggle turning off makes the same call as one turning on.
 */
using UnityEngine;

public class LDStaticPiecesPanel : LDBasePanel
{
    [SerializeField] private UnityEngine.UI.Toggle chocolateToggle;

    [SerializeField] private UnityEngine.UI.Toggle blockToggle;
    [SerializeField] private UnityEngine.UI.Toggle honeyToggle;
    [SerializeField] private UnityEngine.UI.Toggle wallToggle;
    [SerializeField] private UnityEngine.UI.Toggle jarToggle;
    [SerializeField] private UnityEngine.UI.Toggle flowerbedToggle;
    [SerializeField] private UnityEngine.UI.Toggle liqouriceToggle;
    [SerializeField] private UnityEngine.UI.Toggle blanketToggle;

    [SerializeField] private UnityEngine.UI.Toggle clearPieceToggle;

    // Generator
    [SerializeField] private UnityEngine.UI.Toggle generatorToggle;

    // Teleport
    [SerializeField] private UnityEngine.UI.Toggle teleportToggle;

    // Dough
    [SerializeField] private UnityEngine.UI.Toggle doughToggle;

    #region Init
    public override void Init(LDMain main)
    {
        base.Init(main);

        // Handlers are added once here. Calling Init again would add each of them a second time.
        chocolateToggle.onValueChanged.AddListener(SetChocolate);
        blockToggle.onValueChanged.AddListener(SetBlock);
        honeyToggle.onValueChanged.AddListener(SetHoney);
        wallToggle.onValueChanged.AddListener(SetWall);
        jarToggle.onValueChanged.AddListener(SetJar);
        flowerbedToggle.onValueChanged.AddListener(SetFlowerbed);
        liqouriceToggle.onValueChanged.AddListener(SetLiquorice);
        blanketToggle.onValueChanged.AddListener(SetBlanket);
        generatorToggle.onValueChanged.AddListener(SetGenerator);
        teleportToggle.onValueChanged.AddListener(SetTeleport);
        doughToggle.onValueChanged.AddListener(SetDough);
    }
    #endregion
    /// <summary>
    /// Each of these opens the LDModifyerPanelType matching its element, always with a null
    /// parameter.
    /// </summary>
    public void SetChocolate(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Chocolate, null);
    }

    public void SetBlock(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Block, null);
    }

    public void SetHoney(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Honey, null);
    }

    public void SetWall(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Wall, null);
    }

    public void SetJar(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Jar, null);
    }

    public void SetFlowerbed(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Flowerbed, null);
    }

    /// <summary>
    /// Uses LiquoriceStatic, which is separate from the Liquorice type opened by the moving pieces
    /// panel.
    /// </summary>
    public void SetLiquorice(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.LiquoriceStatic, null);
    }

    public void SetBlanket(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Blanket, null);
    }

    /// <summary>
    /// Generator and teleport call SelectCommand with PlaceGenerator and PlaceTeleport and a null
    /// parameter, instead of going through OpenModifyerPanel.
    /// </summary>
    public void SetGenerator(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlaceGenerator, null);
    }

    public void SetTeleport(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlaceTeleport, null);
    }
    
    /// <summary>
    /// Dough takes the modifier-panel route like the other static elements.
    /// </summary>
    public void SetDough(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Dough, null);
    }

}
