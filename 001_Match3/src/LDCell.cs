/*
 * One grid cell of the level editor: it turns pointer callbacks into events for the editor and
 * passes every visual change to its LDUICell. Init subscribes the caller's handlers, sets the
 * enabled state and position, and names the GameObject "X:Y". A click, or hovering while a button
 * is held, raises CellWasInitiatedEvent, and a drag that is started and ended raises
 * CellWasDraggedEvent with the direction the pointer moved. The Set and Clear methods store no
 * level data and only change what the cell shows.
 */
using System;
using Match3;
using UnityEngine;

public class LDCell : MonoBehaviour
{
    /// <summary>
    /// Raised on a click, or on hover while a mouse button is held, so a command painted across the
    /// board reaches each cell it passes.
    /// </summary>
    public event Action<LDCell> CellWasInitiatedEvent;

    public Action<LDCell, Direction> CellWasDraggedEvent;

    [SerializeField] private LDUICell cellUI;

    /// <summary>
    /// Backing field for IsEnabled; writing it directly skips the UI update that the property
    /// setter performs.
    /// </summary>
    public bool isEnabled;

    public IPoint Position { get; set; }

    public bool IsEnabled
    {
        get { return isEnabled; }

        set
        {
            isEnabled = value;
            cellUI.SetCellEnabled(isEnabled);
        }
    }

    private bool shouldCallChanged = false;
    private bool isDragging;
    private Vector3 startDragPos;

    private LDMain main;

    private void Awake()
    {
        // Awake runs before Init, so a new cell starts enabled and drawn as enabled until Init
        // applies the level's state.
        IsEnabled = true;
    }

    private void Start()
    {
        shouldCallChanged = true;
    }

    public void Init(LDMain main, Action<LDCell> initiatedEvent, Action<LDCell, Direction> draggedEvent, bool cellEnabled,
        IPoint position)
    {
        this.main = main;
        // Handlers are added with +=, so calling Init twice on one cell subscribes them twice and
        // each event then reaches each handler twice.
        CellWasInitiatedEvent += initiatedEvent;
        CellWasDraggedEvent += draggedEvent;
        IsEnabled = cellEnabled;
        Position = position;
        gameObject.name = position.X + ":" + position.Y;
        
        cellUI.Init(main, position);
    }

    /// <summary>
    /// Changes only the drawn state; unlike the IsEnabled setter, it leaves isEnabled as it is.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        cellUI.SetCellEnabled(enabled);
    }

    public void SetTile(int type)
    {
        cellUI.SetTileImage(type);
    }

    public void SetColor(int type, Direction donutInnerType)
    {
        cellUI.SetColorsImage(type, donutInnerType);
    }

    public void SetSpecials(int type)
    {
        // Type 0 means none, so it clears the image instead of drawing a type 0.
        if (type == 0)
        {
            ClearSpecials();
        }
        else
        {
            cellUI.SetSpecialsImage(type);
        }
    }

    public void ClearSpecials()
    {
        cellUI.ClearSpecialsImage();
    }

    public void SetModifiers(int type, int color)
    {
        if (type == 0)
        {
            ClearModifiers();
        }
        else
        {
            cellUI.SetModifiersImage(type, color);
        }
    }

    public void ClearModifiers()
    {
        cellUI.ClearModifiersImage();
    }

    public void SetIngridient(string description)
    {
        // A null or empty description leaves the current ingredient image as it is; otherwise it
        // is parsed into the out-arrow flag and the type to draw.
        if (!string.IsNullOrEmpty(description))
        {
            var data = IngredientObjectData.FromString(description);
            cellUI.SetIngridientOutActive(data.isOut);
            cellUI.SetIngridientImage(data.type);
        }
    }

    public void ClearOutArrow()
    {
        cellUI.SetIngridientOutActive(false);
    }

    public void SetFlowerbed(string description)
    {
        if (!string.IsNullOrEmpty(description))
        {
            // Only the text before the first '|' is used, as the color number, and it is drawn
            // through the colors image with Direction.DOWN; "3|x" draws color 3. A non-numeric
            // first part makes int.Parse throw.
            var color =  description.Split('|')[0];
            cellUI.SetColorsImage(int.Parse(color), Direction.DOWN);
        }
    }

    public void SetGumJar(int count)
    {
        cellUI.SetGumJarImage(count);
    }

    public void SetJar(System.Collections.Generic.List<int> types)
    {
        cellUI.SetJarImage(types);
    }

    public void ClearJar()
    {
        cellUI.ClearJarContents();
    }

    public void SetWalls(WallObjectData wallData)
    {
        cellUI.SetWallsImages(wallData.IsVertical, wallData.IsHorizontal, wallData.level_vert, wallData.level_hor);
    }

    public void ClearWalls()
    {
        cellUI.ClearWallsImage();
    }

    public void SetGenerator()
    {
        cellUI.SetGenerator();
    }

    public void ClearGenerator()
    {
        cellUI.ClearGenerator();
    }

    public void SetBirdTarget(bool isTarget)
    {
        cellUI.SetBirdTarget(isTarget);
    }

    public void ClearBirdTarget()
    {
        cellUI.ClearBirdTarget();
    }

    public void SetTeleport(bool enabled, bool isOut = false, string id = null)
    {
        cellUI.SetTeleport(enabled, isOut, id);
    }

    public void ShowHoney(bool showing)
    {
        if (showing)
        {
            cellUI.ShowHoney();
        }
        else
        {
            cellUI.HideHoney();
        }
    }

    [UICallback]
    public void CellUnderCursor()
    {
        if (CellWasInitiatedEvent != null)
        {
            // Hover counts only while the left or right button is down, which lets one held stroke
            // reach every cell it crosses.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                CellWasInitiatedEvent(this);
            }
        }
    }


    [UICallback]
    public void CellClicked()
    {
        if (CellWasInitiatedEvent != null)
        {
            CellWasInitiatedEvent(this);
        }
    }

    [UICallback]
    public void StartDrag()
    {
        // The start position is taken once, so repeated StartDrag calls before EndDrag do not move
        // it.
        if (!isDragging)
        {
            startDragPos = Input.mousePosition;
            isDragging = true;
        }
    }

    [UICallback]
    public void EndDrag()
    {
        if (isDragging)
        {
            isDragging = false;
            if (CellWasDraggedEvent != null)
            {
                // The screen-space offset from drag start to release, turned into a Direction by
                // ToDirection, is what the handler receives.
                Vector3 delta = Input.mousePosition - startDragPos;

                CellWasDraggedEvent(this, delta.ToDirection());
            }
        }
    }
}
