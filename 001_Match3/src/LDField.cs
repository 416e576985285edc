using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using Match3;
using UnityEngine;

/// <summary>The editor's 12x9 board: one LDCell a position, undertile and blanket overlays; hands clicks and drags to the selected command.</summary>
public class LDField : MonoBehaviour
{
    public const int WIDTH = 12;
    public const int HEIGHT = 9;

    [SerializeField] private LDCell cellPrefab;
    [SerializeField] private Transform cellsRoot;
    [SerializeField] private RectTransform undertilePrefab;
    [SerializeField] private RectTransform undertilesRoot;
    [SerializeField] private LDBlanketObject blanketPrefab;
    [SerializeField] private Transform blanketsRoot;
    [SerializeField] private Vector2 cellSize = new Vector2(64, 64);

    private LDMain main;
    private LDCell[,] cells;
    private readonly Dictionary<IPoint, RectTransform> undertiles = new Dictionary<IPoint, RectTransform>();
    private readonly Dictionary<ChipColor, LDBlanketObject> blankets = new Dictionary<ChipColor, LDBlanketObject>();

    private IMatch3LevelParameters Parameters
    {
        get { return main.levelParameters; }
    }

    public void Init(LDMain main)
    {
        this.main = main;
        cells = new LDCell[WIDTH, HEIGHT];
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                LDCell cell = cellPrefab.Inst(cellsRoot);
                cell.gameObject.SetActive(true);
                cell.Init(main, CellInitiated, CellDragged, true, new IPoint(x, y));
                cells[x, y] = cell;
            }
        }
    }

    private void Update()
    {
        if (main != null && main.CurrentCommand != null && (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)))
        {
            main.CurrentCommand.HandleUp();
        }
    }

    private void CellInitiated(LDCell cell)
    {
        LDCommand command = main.CurrentCommand;
        if (command == null)
        {
            return;
        }
        if (Input.GetMouseButton(1) || Input.GetMouseButtonUp(1))
        {
            command.RightClick(cell);
        }
        else
        {
            command.LeftClick(cell);
        }
    }

    private void CellDragged(LDCell cell, Direction direction)
    {
        if (main.CurrentCommand != null)
        {
            main.CurrentCommand.HandleDrag(cell, direction);
        }
    }

    public void InitFieldWithLevel()
    {
        new List<IPoint>(undertiles.Keys).ForEach(RemoveUndertile);
        new List<ChipColor>(blankets.Keys).ForEach(RemoveBlanket);
        for (int x = 0; x < WIDTH; x++)
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                InitCell(new IPoint(x, y));
            }
        }
    }

    public void InitCell(IPoint position)
    {
        if (!InField(position.X, position.Y))
        {
            return;
        }
        int x = position.X;
        int y = position.Y;
        LDCell cell = cells[x, y];
        IMatch3LevelParameters p = Parameters;

        cell.IsEnabled = CellActive(x, y);
        if (p.fieldPattern != null && p.fieldPattern[x, y] == -1)
        {
            cell.SetGenerator();
        }
        else
        {
            cell.ClearGenerator();
        }
        cell.SetTile(p.tilesPattern != null ? p.tilesPattern[x, y] : 0);
        cell.SetColor(p.colorPattern != null ? p.colorPattern[x, y] : -1, DonutPart(x, y));
        cell.SetSpecials(p.specialsPattern != null ? p.specialsPattern[x, y] : 0);
        cell.SetModifiers(p.modifiersPattern != null ? p.modifiersPattern[x, y] : 0, p.colorPattern != null ? p.colorPattern[x, y] : -1);

        string ingridient = p.ingridientsPattern != null ? p.ingridientsPattern[x, y] : null;
        cell.ClearOutArrow();
        cell.SetIngridient(string.IsNullOrEmpty(ingridient) ? new IngredientObjectData().ToString() : ingridient);
        cell.SetFlowerbed(p.flowerbedPattern != null ? p.flowerbedPattern[x, y] : null);
        cell.SetGumJar(p.fireflyPattern != null ? p.fireflyPattern[x, y] : 0);

        if (p.jarData != null && p.jarData[x, y] != null)
        {
            cell.SetJar(p.jarData[x, y].generatingTypes);
        }
        else
        {
            cell.ClearJar();
        }
        if (p.wallsData != null && p.wallsData[x, y] != null)
        {
            cell.SetWalls(p.wallsData[x, y]);
        }
        else
        {
            cell.ClearWalls();
        }
        if (p.owlSpecialsTarget != null)
        {
            cell.SetBirdTarget(p.owlSpecialsTarget[x, y] != 0);
        }
        else
        {
            cell.ClearBirdTarget();
        }
        TeleportObjectData teleport = p.GetTeleport(position);
        cell.SetTeleport(teleport != null, teleport != null && teleport.Out == position, teleport != null ? teleport.id.ToString() : null);

        InitUndertile(position);
        InitBlankets();
    }

    private Direction DonutPart(int x, int y)
    {
        IPoint root = Parameters.GetDonutBoxRoot(x, y);
        if (root == IPoint.NAN)
        {
            return Direction.DOWN;
        }
        if (root.Y == y)
        {
            return root.X == x ? Direction.TOPLEFT : Direction.TOPRIGHT;
        }
        return root.X == x ? Direction.DOWNLEFT : Direction.DOWNRIGHT;
    }

    private void InitUndertile(IPoint position)
    {
        string undertile = Parameters.undertilePattern != null ? Parameters.undertilePattern[position.X, position.Y] : null;
        if (string.IsNullOrEmpty(undertile))
        {
            RemoveUndertile(position);
            return;
        }
        UndertileObjectData data = new UndertileObjectData(position.X, position.Y, undertile);
        RectTransform overlay;
        if (!undertiles.TryGetValue(position, out overlay))
        {
            overlay = undertilePrefab.Inst(undertilesRoot);
            overlay.gameObject.SetActive(true);
            undertiles.Add(position, overlay);
        }
        Place(overlay, position, new Vector2(data.Width, data.Height));
    }

    private void InitBlankets()
    {
        foreach (BlanketObjectData data in Parameters.blanketsData.Values)
        {
            LDBlanketObject blanket;
            if (!blankets.TryGetValue(data.Color, out blanket))
            {
                blanket = blanketPrefab.Inst(blanketsRoot);
                blanket.gameObject.SetActive(true);
                blanket.Init(main, data.Color);
                blankets.Add(data.Color, blanket);
            }
            Place((RectTransform)blanket.transform, data.position, data.size);
        }
    }

    private void Place(RectTransform rect, IPoint position, Vector2 size)
    {
        rect.anchoredPosition = new Vector2(position.X * cellSize.x, -position.Y * cellSize.y);
        rect.sizeDelta = new Vector2(size.x * cellSize.x, size.y * cellSize.y);
    }

    public void RemoveUndertile(IPoint position)
    {
        RectTransform overlay;
        if (undertiles.TryGetValue(position, out overlay))
        {
            undertiles.Remove(position);
            overlay.gameObject.SafeDestroy();
        }
    }

    public void RemoveBlanket(ChipColor color)
    {
        LDBlanketObject blanket;
        if (blankets.TryGetValue(color, out blanket))
        {
            blankets.Remove(color);
            blanket.gameObject.SafeDestroy();
        }
    }

    public bool CellActive(int x, int y)
    {
        return InField(x, y) && (Parameters.fieldPattern == null || Parameters.fieldPattern[x, y] > 0);
    }

    private bool InField(int x, int y)
    {
        return x >= 0 && y >= 0 && x < WIDTH && y < HEIGHT;
    }

    public void ShowBeesAndUndertiles(bool showing)
    {
        foreach (LDCell cell in cells)
        {
            cell.ShowHoney(!showing);
        }
        if (showing)
        {
            undertilesRoot.SetAsLastSibling();
        }
        else
        {
            undertilesRoot.SetAsFirstSibling();
        }
    }
}
