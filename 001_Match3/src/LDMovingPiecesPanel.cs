/*
 * Turns toggle changes into editor tool selections for movable pieces. Init subscribes one handler
 * per toggle. Plain pieces and the accumulated bomb select a PlacePiece command with an id, and
 * the three bomb kinds select AddModifyer with an id. The cookie, ice, liquorice, add-moves and
 * owl toggles open a modifier panel instead. No handler reads its bool, so a toggle turning off
 * produces the same call as one turning on.
 */
using UnityEngine;

public class LDMovingPiecesPanel : LDBasePanel
{
    [SerializeField] private UnityEngine.UI.Toggle item0Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item1Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item2Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item3Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item4Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item5Toggle;
    [SerializeField] private UnityEngine.UI.Toggle item6Toggle;
    [SerializeField] private UnityEngine.UI.Toggle itemRandomToggle;

    [SerializeField] private UnityEngine.UI.Toggle bombToggle;
    [SerializeField] private UnityEngine.UI.Toggle bigBombToggle;
    [SerializeField] private UnityEngine.UI.Toggle crossToggle;

    [SerializeField] private UnityEngine.UI.Toggle accumulatedBombToggle;

    [SerializeField] private UnityEngine.UI.Toggle cookieToggle;
    [SerializeField] private UnityEngine.UI.Toggle iceToggle;
    [SerializeField] private UnityEngine.UI.Toggle liquoriceToggle;
    [SerializeField] private UnityEngine.UI.Toggle addMovesToggle;
    [SerializeField] private UnityEngine.UI.Toggle owlToggle;
    
    [SerializeField] private UnityEngine.UI.Toggle clearPieceToggle;


    #region Init
    public override void Init(LDMain main)
    {
        base.Init(main);


        // Item toggles 0 to 6 pass their own index as the piece id, so item3Toggle selects
        // PlacePiece with 3.
        item0Toggle.onValueChanged.AddListener(SetItem0);
        item1Toggle.onValueChanged.AddListener(SetItem1);
        item2Toggle.onValueChanged.AddListener(SetItem2);
        item3Toggle.onValueChanged.AddListener(SetItem3);
        item4Toggle.onValueChanged.AddListener(SetItem4);
        item5Toggle.onValueChanged.AddListener(SetItem5);
        item6Toggle.onValueChanged.AddListener(SetItem6);
        itemRandomToggle.onValueChanged.AddListener(SetItemRandom);

        bombToggle.onValueChanged.AddListener(SetBomb);
        bigBombToggle.onValueChanged.AddListener(SetBigBomb);
        crossToggle.onValueChanged.AddListener(SetCross);

        accumulatedBombToggle.onValueChanged.AddListener(SetAccumulatedBomb);

        cookieToggle.onValueChanged.AddListener(SetCookie);
        iceToggle.onValueChanged.AddListener(SetIce);
        liquoriceToggle.onValueChanged.AddListener(SetLiquorice);
        addMovesToggle.onValueChanged.AddListener(SetAddMoves);
        owlToggle.onValueChanged.AddListener(SetOwl);
    }
    #endregion
    /// <summary>
    /// The enabled argument is not read, so this selection is repeated on every change of the
    /// toggle, including when it is switched off.
    /// </summary>
    public void SetItem0(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 0);
    }
    public void SetItem1(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 1);
    }

    public void SetItem2(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 2);
    }

    public void SetItem3(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 3);
    }

    public void SetItem4(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 4);
    }

    public void SetItem5(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 5);
    }

    public void SetItem6(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 6);
    }

    /// <summary>
    /// Sends -1, outside the 0 to 6 range used by the fixed item toggles.
    /// </summary>
    public void SetItemRandom(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, -1);
    }

    /// <summary>
    /// The bomb, big bomb and cross toggles select AddModifyer with ids 10, 1 and 8 respectively,
    /// not in toggle order.
    /// </summary>
    public void SetBomb(bool enabled)
    {
        main.SelectCommand(LDCommandType.AddModifyer, 10);
    }

    public void SetBigBomb(bool enabled)
    {
        main.SelectCommand(LDCommandType.AddModifyer, 1);
    }

    public void SetCross(bool enabled)
    {
        main.SelectCommand(LDCommandType.AddModifyer, 8);
    }

    /// <summary>
    /// The accumulated bomb goes through PlacePiece with id 30 rather than through AddModifyer like
    /// the other bombs.
    /// </summary>
    public void SetAccumulatedBomb(bool enabled)
    {
        main.SelectCommand(LDCommandType.PlacePiece, 30);
    }

    /// <summary>
    /// These open a modifier panel by type with a null parameter rather than selecting a command
    /// directly.
    /// </summary>
    public void SetCookie(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Cookie, null);
    }

    public void SetIce(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Gum, null);
    }

    public void SetLiquorice(bool enabled)
    {
        // Opens the Liquorice panel type, which differs from the LiquoriceStatic type used by the
        // static pieces panel.
        main.OpenModifyerPanel(LDModifyerPanelType.Liquorice, null);
    }

    public void SetAddMoves(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.AddMoves, null);
    }

    public void SetOwl(bool enabled)
    {
        main.OpenModifyerPanel(LDModifyerPanelType.Bird, null);
    }
}
