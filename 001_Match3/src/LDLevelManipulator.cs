/*
 * Applies level-editor edits to the Match3LevelParameters held by LDMain, one board cell or object
 * at a time. Most setters first create the pattern they write if it is missing, check placement
 * rules such as jar cells, active field cells or empty cells, write the new value and then call
 * main.CellChanged so the view redraws the touched cells. Pieces, specials and tiles step through
 * ordered chains via GetFromGroup, so repeated enabling moves a cell up its chain and disabling
 * moves it down. Blanket drawing keeps drag state from SetBlanketStartPosition to
 * ResizeCurBlanket, and teleports are built in two clicks, entrance then exit.
 */
using UnityEngine;
using Match3;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

public class LDLevelManipulator 
{
	private LDMain main;
	/// <summary>
	/// Reads main.levelParameters on every access, so edits land on whatever parameters LDMain
	/// holds now, even after it replaces them when a level is loaded.
	/// </summary>
	private Match3LevelParameters levelParameters
	{
		get
		{
			return main.levelParameters;
		}
	}

    /// <summary>
    /// Ordered chains for GetFromGroup: within a list, enabling moves a cell one step right and
    /// disabling one step left, and the first list that contains a type decides its chain.
    /// </summary>
    private List<List<int>> pieceGroups = new List<List<int>>() { new List<int>() {8,31,32}, new List<int>() { 13, 34 }, new List<int>() { 40, 41, 42, 43, 44 }, new List<int>() { 20, 21, 22, 23, 24 }, new List<int>() { 45, 46} };
    /// <summary>
    /// Same scheme for special values; the 11 to 16 chain is the range SetIngridient keeps for type
    /// 3 ingredients.
    /// </summary>
    private List<List<int>> specialGroups = new List<List<int>>() { new List<int>() {20,21}, new List<int>() { 2, 4 }, new List<int>() { 11, 12, 13, 14, 15, 16 }, new List<int>() { 24, 25 } };
    private List<List<int>> tileGroups = new List<List<int>>() { new List<int>() { 1, 2 } };

    /// <summary>
    /// Drag state for the blanket being drawn: the blanket object, the cell of the previous drag
    /// event, and whether the next resize is the first since SetBlanketStartPosition.
    /// </summary>
    private BlanketObjectData curBlanket;
    private IPoint prevPosition;
    private bool newBlanket;

    public LDLevelManipulator(LDMain main)
    {
		this.main = main;
    }
	
    /// <summary>
    /// Changes only the isOut flag by round-tripping the cell's ingredient entry through its string
    /// form; type and level stay as they were.
    /// </summary>
    public void SetIngridientOut(IPoint position, bool enable)
    {
        if (levelParameters.ingridientsPattern == null)
        {
            levelParameters.InitIngridientPattern();
        }
        IngredientObjectData ingridientData = IngredientObjectData.FromString(levelParameters.ingridientsPattern[position.X, position.Y]);
        ingridientData.isOut = enable;
        levelParameters.ingridientsPattern[position.X, position.Y] = ingridientData.ToString();
        main.CellChanged(position);
    }

	public void SetIngridient(int type, IPoint position, bool enable)
	{
        if (levelParameters.ingridientsPattern == null)
        {
            levelParameters.InitIngridientPattern();
        }
        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }
        IngredientObjectData ingridientData = IngredientObjectData.FromString(levelParameters.ingridientsPattern[position.X, position.Y]);
        // Enabling resets the level to 0 and overwrites the color value; disabling clears type and
        // level and sets the color cell to -1 whatever value it held.
        if (enable)
        {
            ingridientData.type = type;
            ingridientData.level = 0;
            levelParameters.colorPattern[position.X, position.Y] = 9; //piece type

            if (type == 3)
            {
                if (levelParameters.specialsPattern == null)
                {
                    levelParameters.InitSpecialsPattern();
                }

                // A special already in the 11 to 16 chain that SetSpecial steps through is kept;
                // any other value is replaced by 11, the start of that chain.
                if (levelParameters.specialsPattern[position.X, position.Y] != 11 && 
                    levelParameters.specialsPattern[position.X, position.Y] != 12 && 
                    levelParameters.specialsPattern[position.X, position.Y] != 13 &&
                    levelParameters.specialsPattern[position.X, position.Y] != 14 && 
                    levelParameters.specialsPattern[position.X, position.Y] != 15 &&
                    levelParameters.specialsPattern[position.X, position.Y] != 16)
                {
                    levelParameters.specialsPattern[position.X, position.Y] = 11;
                }
            }
        }
        else
        {
            ingridientData.type = 0;
            ingridientData.level = 0;
            levelParameters.colorPattern[position.X, position.Y] = -1;
        }

        levelParameters.ingridientsPattern[position.X, position.Y] = ingridientData.ToString();
        main.CellChanged(position);
    }

    public void SetFireFly(IPoint position, bool enabled)
    {
        if (levelParameters.fireflyPattern == null)
        {
            levelParameters.InitFirefliesPattern();
        }
        // Cells holding a jar entry reject fireflies; the firefly pattern is still created above
        // even when the call is rejected.
        if (CellHasGenerator(position))
        {
            Debug.LogError("Cell has generator");
            return;
        }

        if (enabled)
        {
            // A firefly replaces the cell's modifier and color value, but only in patterns that
            // already exist.
            if (levelParameters.modifiersPattern != null)
            {
                levelParameters.modifiersPattern[position.X, position.Y] = 0;
            }
            if (levelParameters.colorPattern != null)
            {
                levelParameters.colorPattern[position.X, position.Y] = -1;
            }
            levelParameters.fireflyPattern[position.X, position.Y] = 5;
        }
        else
        {
            levelParameters.fireflyPattern[position.X, position.Y] = 0;
        }
        main.CellChanged(position);
    }

    public void SetPiece(int type, IPoint position, bool enabled)
    {
        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }
        if (CellHasGenerator(position))
        {
            Debug.LogError("Cell has generator");
            return;
        }
        // Color values above 6 cannot carry a modifier, as SetModifyer refuses them, so the
        // modifier is cleared here to keep that rule.
        if (type > 6 && levelParameters.modifiersPattern != null)
        {
			levelParameters.modifiersPattern[position.X, position.Y] = 0;
		}
		
        // Example with the chain 8, 31, 32 and an empty cell (-1): enabling 8 gives 8, then 31,
        // then 32 and stays at 32; disabling walks back to 31, 8 and finally -1.
        levelParameters.colorPattern[position.X, position.Y] = GetFromGroup(enabled,type, levelParameters. colorPattern[position.X, position.Y],pieceGroups,-1);

        main.CellChanged(position);
    }

    public void SetSpecial(int type, IPoint position, bool enabled)
    {
        if (levelParameters.specialsPattern == null)
        {
            levelParameters.InitSpecialsPattern();
        }
        if (CellHasGenerator(position))
        {
            Debug.LogError("Cell has generator");
            return;
        }

        // Specials fall back to 0 when stepped below the start of their chain.
        levelParameters.specialsPattern[position.X, position.Y] = GetFromGroup(enabled, type, levelParameters.specialsPattern[position.X, position.Y], specialGroups);

        main.CellChanged(position);
    }

    public void SetTile(int type, IPoint position, bool enabled)
    {
        if (levelParameters.tilesPattern == null)
        {
            levelParameters.InitTilesPattern();
        }
        if (CellHasGenerator(position))
        {
            Debug.LogError("Cell has generator");
            return;
        }

        // Tiles need an active cell, meaning fieldPattern above 0; this runs after the jar check,
        // so a jar cell logs that error instead.
        if (!IsFieldPresented(position.X, position.Y))
        {
            Debug.LogError("Cell not exists");
            return;
        }
        // Tiles use the single chain 1, 2 and fall back to 0.
        levelParameters.tilesPattern[position.X, position.Y] = GetFromGroup(enabled, type, levelParameters.tilesPattern[position.X, position.Y], tileGroups);

        main.CellChanged(position);
    }

        public void SetUndertile(Vector2 size, IPoint position, bool enable)
        {
            // Created first because GetCellWithUndertile, reached through both branches, reads the
            // pattern's dimensions without a null check.
            if (levelParameters.undertilePattern == null)
            {
                levelParameters.InitUndertilesPattern();
            }
            if (enable)
            {
                if (main.CheckPositionForUndertile(position, size))
                {
                    // Stored only on the anchor cell as pipe-separated fields;
                    // GetCellWithUndertile reads fields 1 and 2 as width and height to find the
                    // covered rectangle.
                    levelParameters.undertilePattern[position.X, position.Y] = string.Format("1|{0}|{1}|0",size.x,size.y);
                }
            }
            else
            {
                // Disabling removes the first undertile that overlaps the size rectangle at
                // position, whose anchor need not be position itself.
                IPoint p = main.GetCellWithUndertile(position,size);
            
                if (!p.Equals(IPoint.NAN))
                {
                    levelParameters.undertilePattern[p.X, p.Y] = "";
                    main.RemoveUndertile(p);
                }
        
            }

            main.CellChanged(position);
        }

        public void SetModifyer(int type, IPoint position, bool enabled)
    {
        if (levelParameters.modifiersPattern == null)
        {
            levelParameters.InitModifyersPattern();
        }
        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }
        // Modifiers are refused on color values above 6 and on jar cells, matching the clearing
        // SetPiece does for values above 6.
        if (levelParameters.colorPattern[position.X, position.Y] > 6 || CellHasGenerator(position))
        {
            Debug.LogError("Modifiers can be placed only at color pieces");
            return;
        }

        if (enabled)
        {
            levelParameters.modifiersPattern[position.X, position.Y] = type;
        }
        else
        {
            levelParameters.modifiersPattern[position.X, position.Y] = 0;
        }
        main.CellChanged(position);
    }

    /// <summary>
    /// Finds the chain containing newType and moves curType along it. Enabling returns newType when
    /// the cell is off the chain or below newType, otherwise one step up, capped at the last entry;
    /// disabling steps one down and returns defaultValue from the first entry or when curType is
    /// off the chain. A newType in no chain gets an empty list, so enabling just returns newType
    /// and disabling returns defaultValue.
    /// </summary>
    private int GetFromGroup(bool enable, int newType, int curType, List<List<int>> gr,int defaultValue = 0)
    {

        List<int> group = new List<int>();
        foreach (List<int> g in gr)
        {
            if (g.Contains(newType))
            {
                group = g;
                break;
            }
        }

        int idxCurType = group.IndexOf(curType);
        int idxType = group.IndexOf(newType);

        if (enable)
        {
            // Example: chain 20 to 24, current 22, enabling 21: index 2 is not below index 1, so
            // the result is 23, one step above the current value.
            if (idxCurType == -1 || idxCurType < idxType)
            {
                return newType;
            }
            else
            {
                if (idxCurType < group.Count - 1)
                {
                    return group[idxCurType + 1];
                }
                return curType;
            }
        }
        else
        {
            if (idxCurType <= 0)
            {
                return defaultValue;
            }
            else
            {
                return group[idxCurType - 1];
            }
        }
    }

    /// <summary>
    /// Deactivating clears every layer first and then marks the cell 0; activating writes 1, which
    /// also replaces a -1 set by SetGenerator.
    /// </summary>
    public void ChangeCellState(IPoint position, bool activate)
    {
        if (levelParameters.fieldPattern == null)
        {
            levelParameters.InitFieldPattern();
        }
        if (!activate)
        {
            ClearCell(position);
            SetUndertile(Vector2.zero, position,false);
            levelParameters.fieldPattern[position.X, position.Y] = 0;
        }
        else
        {
            levelParameters.fieldPattern[position.X, position.Y] = 1;
        }
        main.CellChanged(position);
    }

    /// <summary>
    /// Empties the cell in every layer that exists, removes any teleport touching it, and redraws
    /// the affected cells.
    /// </summary>
    public void ClearCell(IPoint position)
    {
        List<IPoint> changed = new List<IPoint>() { position };
        int xx = position.X;
        int yy = position.Y;
        if (levelParameters.colorPattern != null)
        {
            // A donut box spans 2x2 cells, so hitting any of them resets all four color values
            // from the root and queues each for redraw; the clicked cell may then be listed twice.
            // The other layers below are cleared only at the clicked cell.
            IPoint root = levelParameters.GetDonutBoxRoot(xx, yy);
            if(root != IPoint.NAN)
            {
                levelParameters.colorPattern[root.X, root.Y] = -1;
                levelParameters.colorPattern[root.X + 1, root.Y] = -1;
                levelParameters.colorPattern[root.X, root.Y + 1] = -1;
                levelParameters.colorPattern[root.X + 1, root.Y + 1] = -1;

                changed.Add(new IPoint( root.X, root.Y ) );
                changed.Add(new IPoint(root.X + 1, root.Y));
                changed.Add(new IPoint(root.X, root.Y + 1));
                changed.Add(new IPoint(root.X + 1, root.Y + 1));
            }
            else
            {
                levelParameters.colorPattern[xx, yy] = -1;
            }
        }
        if (levelParameters.fireflyPattern != null)
        {
            levelParameters.fireflyPattern[xx, yy] = 0;
        }
        if (levelParameters.flowerbedPattern != null)
        {
            levelParameters.flowerbedPattern[xx, yy] = "";
        }
        if (levelParameters.ingridientsPattern != null)
        {
            levelParameters.ingridientsPattern[xx, yy] = "";
        }
        if (levelParameters.specialsPattern != null)
        {
            levelParameters.specialsPattern[xx, yy] = 0;
        }
        if (levelParameters.modifiersPattern != null)
        {
            levelParameters.modifiersPattern[xx, yy] = 0;
        }
        if (levelParameters.tilesPattern != null)
        {
            levelParameters.tilesPattern[xx, yy] = 0;
        }
        if (levelParameters.undertilePattern != null)
        {
            levelParameters.undertilePattern[xx, yy] = "";
        }
        if (levelParameters.wallsPattern != null)
        {
            levelParameters.wallsPattern[xx, yy] = "";
        }
        if (levelParameters.jarData != null)
        {
            levelParameters.jarData[xx, yy] = null;
        }
        // Removing the teleport drops both ends at once, so In and Out are redrawn, skipping an
        // end that is still NAN.
        TeleportObjectData teleport = levelParameters.GetTeleport(position);
        if (teleport != null)
        {
            levelParameters.teleportsData.Remove(teleport);
            teleport.DoDestruct();
            
            if (teleport.In != IPoint.NAN)
            {
                main.CellChanged(teleport.In);
            }
            if (teleport.Out != IPoint.NAN)
            {
                main.CellChanged(teleport.Out);
            }
        }
        changed.Do(main.CellChanged);
    }

    /// <summary>
    /// A cell counts as a generator when jarData exists and holds an object there; SetFireFly,
    /// SetPiece, SetSpecial, SetTile and SetModifyer refuse such cells.
    /// </summary>
    private bool CellHasGenerator(IPoint position)
    {
        if (levelParameters.jarData == null || levelParameters.jarData[position.X, position.Y] == null)
        {
            return false;
        }
        return true;
    }

    public void ChangeGeneratorType(int type, IPoint position, bool enabled)
    {
        if (levelParameters.jarData == null)
        {
            levelParameters.InitJarData();
        }
        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }
        int x = position.X;
        int y = position.Y;
        if (enabled)
        {
            // ClearCell runs before the jar is created because it sets jarData at this cell to
            // null; the other order would erase the new jar.
            if (levelParameters.jarData[x, y] == null)
            {
                ClearCell(position);
                levelParameters.jarData[x, y] = new JarObjectData();
            }
            levelParameters.colorPattern[x, y] = 11;
            // A jar keeps at most three distinct generating types; extra or repeated types are
            // ignored, while the color value is still rewritten.
            if (levelParameters.jarData[x, y].generatingTypes.Count < 3 && !levelParameters.jarData[x, y].generatingTypes.Contains(type))
            {
                levelParameters.jarData[x, y].generatingTypes.Add(type);
            }
        }
        else
        {
            // Disabling removes the given type if listed; the jar itself goes only on a later call
            // once its list is empty. Example: types [2], disabling 2 leaves [], disabling again
            // with any type removes the jar and sets the color to -1.
            if (levelParameters.jarData[x, y] != null)
            {
                if (levelParameters.jarData[x, y].generatingTypes.Contains(type))
                {
                    levelParameters.jarData[x, y].generatingTypes.Remove(type);
                }
                else if (levelParameters.jarData[x, y].generatingTypes.Count == 0)
                {
                    levelParameters.jarData[x, y] = null;
                    levelParameters.colorPattern[x, y] = -1;
                }
            }
        }
        main.CellChanged(position);
    }

    public void ChangeWallState(Direction dir, IPoint position,int level, bool enabled)
    {
        if (levelParameters.wallsData == null)
        {
            levelParameters.InitWallsData();
        }
        // Each wall between two cells is stored on one cell only: TOP and LEFT on the cell itself,
        // DOWN on the cell below (Y+1) and RIGHT on the cell to the right (X+1). So the DOWN wall
        // of (3,4) and the TOP wall of (3,5) edit the same record.
        switch (dir)
        {
            case Direction.DOWN:
                {
                    // Outer-edge walls are ignored: TOP at Y 0, LEFT at X 0, DOWN at Y 8 and RIGHT
                    // at X 11.
                    if (position.Y == 8)
                    {
                        return;
                    }
                    position = new IPoint(position.X, position.Y + 1);
                    break;
                }
            case Direction.TOP:
                {
                    if (position.Y== 0)
                    {
                        return;
                    }
                    break;
                }
            case Direction.LEFT:
                {
                    if (position.X == 0)
                    {
                        return;
                    }
                    break;
                }
            case Direction.RIGHT:
                {
                    if (position.X == 11)
                    {
                        return;
                    }
                    position = new IPoint(position.X + 1, position.Y);
                    break;
                }
        }

        // A missing record is created; horizontal walls set level_hor and vertical ones
        // level_vert, level 0 turns a wall off, and the other side of the record is left
        // untouched.
        WallObjectData wd = levelParameters.wallsData[position.X, position.Y];
        if(wd == null)
        {
            wd = new WallObjectData();
        }

        if (dir == Direction.TOP || dir == Direction.DOWN)
        {
            if (enabled)
            {
                wd.level_hor = level;
            }
            else
            {
                wd.level_hor = 0;
            }
        }
        else
        {
            if (enabled)
            {
                wd.level_vert = level;
            }
            else
            {
                wd.level_vert = 0;
            }
        }
        levelParameters.wallsData[position.X, position.Y] = wd;
        // Only the storing cell is redrawn, which for DOWN and RIGHT is the neighbour rather than
        // the clicked cell.
        main.CellChanged(position);
    }

    /// <summary>
    /// Starts a 1x1 blanket at the pressed cell; it must run before ResizeCurBlanket, which reads
    /// curBlanket without a null check.
    /// </summary>
    public void SetBlanketStartPosition(ChipColor color, IPoint position)
    {
        curBlanket = new BlanketObjectData();
        curBlanket.type = (int)color;
        curBlanket.position = position;
        curBlanket.size = new Vector2(1, 1);
        prevPosition = position;
        newBlanket = true;
    }

    public void ResizeCurBlanket(IPoint position)
    {
        IPoint bottomLeft = curBlanket.position;
        Vector2 blanketSize = curBlanket.size;

        IPoint topRight = new IPoint(bottomLeft.X + (int)blanketSize.x - 1, bottomLeft.Y + (int)blanketSize.y - 1);

        // The drag direction since the last event decides which edge moves: moving right past the
        // right edge extends it, otherwise the left edge follows the pointer, and the vertical
        // axis works the same. Example: start (2,2) at 1x1; drag to (3,2) gives 2x1; back to (2,2)
        // pulls the right edge in to 1x1; on to (1,2) moves the left edge, giving (1,2) at 2x1.
        Vector2 dirs = new Vector2(position.X - prevPosition.X, position.Y - prevPosition.Y);
        prevPosition = position;

        if (dirs.x > 0)//right
        {
            if (position.X > bottomLeft.X + blanketSize.x - 1)
            {
                topRight.X = position.X;
            }
            else
            {
                bottomLeft.X = position.X;
            }
        }
        else if (dirs.x < 0)//left
        {
            if (position.X >= bottomLeft.X)
            {
                topRight.X = position.X;
            }
            else
            {
                bottomLeft.X = position.X;
            }
        }
        if (dirs.y > 0)//top
        {
            if (position.Y > bottomLeft.Y + blanketSize.y - 1)
            {
                topRight.Y = position.Y;
            }
            else
            {
                bottomLeft.Y = position.Y;
            }
        }
        else if (dirs.y < 0)//botm
        {
            if (position.Y >= bottomLeft.Y)
            {
                topRight.Y = position.Y;
            }
            else
            {
                bottomLeft.Y = position.Y;
            }
        }
        Vector2 newSize = new Vector2(topRight.X - bottomLeft.X + 1, topRight.Y - bottomLeft.Y + 1);
        curBlanket.position = bottomLeft;
        curBlanket.size = newSize;

        // Blankets are keyed by color, so only one exists per color. The first resize after a
        // start adds the blanket or replaces the stored one of that color, keeping its count;
        // later resizes change the stored object itself, so no further write is needed.
        if (!levelParameters.blanketsData.ContainsKey((ChipColor)curBlanket.type))
        {
            levelParameters.blanketsData.Add((ChipColor)curBlanket.type, curBlanket);
        }
        else if (newBlanket)
        {
            curBlanket.count = levelParameters.blanketsData[(ChipColor) curBlanket.type].count;
            levelParameters.blanketsData[(ChipColor)curBlanket.type] = curBlanket;
        }
        newBlanket = false;
        // Only the bottom-left cell is redrawn.
        main.CellChanged(bottomLeft);
    }

    public void RemoveBlanket(IPoint position)
    {
        BlanketObjectData found = null;
        // Takes the first blanket whose rectangle covers the cell, with position inclusive and
        // position plus size exclusive, and removes it from the data and the view.
        foreach(BlanketObjectData blanket in levelParameters.blanketsData.Values)
        {
            if(position.X >= blanket.position.X && position.X < blanket.position.X+ blanket.size.x &&
                position.Y >= blanket.position.Y && position.Y < blanket.position.Y + blanket.size.y)
            {
                found = blanket;
                break;
            }
        }
        if (found != null)
        {
            levelParameters.blanketsData.Remove((ChipColor) found.type);
            main.RemoveBlanket((ChipColor)found.type);
        }
    }

    /// <summary>
    /// Toggles only between 0 and -1: active cells with 1 are left alone both ways, and
    /// IsFieldPresented treats -1 as absent.
    /// </summary>
    public void SetGenerator(IPoint position, bool enabled)
    {
        if (levelParameters.fieldPattern == null)
        {
            levelParameters.InitFieldPattern();
        }
        if (enabled)
        {
            if (levelParameters.fieldPattern[position.X, position.Y] == 0)
            {
                levelParameters.fieldPattern[position.X, position.Y] = -1;
            }
        }
        else
        {
            if(levelParameters.fieldPattern[position.X, position.Y] == -1)
                levelParameters.fieldPattern[position.X, position.Y] = 0;
        }
        main.CellChanged(position);
    }

    public void SetFlowerbed(IPoint position, int color, bool enabled)
    {
        if (levelParameters.flowerbedPattern == null)
        {
            levelParameters.InitFlowerbedPattern();
        }
        if (enabled)
        {
            // Stored as the color and 0 joined by a pipe, so color 3 gives "3|0".
            levelParameters.flowerbedPattern[position.X, position.Y] = color + "|" + 0;
        }
        else
        {
            levelParameters.flowerbedPattern[position.X, position.Y] = "";
        }
        main.CellChanged(position);
    }

    public void SetBirdTarget(IPoint position, bool enabled)
    {
        if (levelParameters.owlSpecialsTarget == null)
        {
            levelParameters.InitOwlSpecialsTarget();
        }
        if (enabled)
        {
            levelParameters.owlSpecialsTarget[position.X, position.Y] = 1;
        }
        else
        {
            levelParameters.owlSpecialsTarget[position.X, position.Y] = 0;
        }
        main.CellChanged(position);
    }

    public void SetTeleport(IPoint position, bool enabled)
    {
        TeleportObjectData teleport = levelParameters.GetTeleport(position);
        if (enabled)
        {
            // Teleports need a cell that is exactly 1 in fieldPattern, so a -1 cell from
            // SetGenerator is refused, and no teleport already there.
            if (levelParameters.fieldPattern[position.X, position.Y] != 1)
            {
                return;
            }
            if (teleport != null) //already teleport
            {
                return;
            }

            // Teleports are built in two clicks: the first open teleport, whose Out is NAN, takes
            // this cell as its exit; if none is open, a new one starts with this cell as entrance
            // and a fresh id.
            TeleportObjectData freeTp = levelParameters.teleportsData.FirstOrDefault(a => a.Out == IPoint.NAN);
            if(freeTp == null)
            {
                freeTp = new TeleportObjectData();
                freeTp.In = position;
                freeTp.Out = IPoint.NAN;
                freeTp.id = levelParameters.GetFreeTeleportId();
                freeTp.OnDestroy = levelParameters.OnTeleportDestroy;
                levelParameters.teleportsData.Add(freeTp);
            }
            else
            {
                freeTp.Out = position;
            }

            main.CellChanged(position);
        }
        else
        {
            // Disabling at either end removes the whole pair and redraws both ends before
            // destructing it.
            if (teleport != null)
            {
                levelParameters.teleportsData.Remove(teleport);
                main.CellChanged(teleport.In);
                main.CellChanged(teleport.Out);
                teleport.DoDestruct();
            }
        }
    }

    public void PlaceDonutBox(IPoint position)
    {
        // The box covers position and the cells one step right, one step up and diagonal.
        // CanPlaceDonutBox runs first and also rejects cells outside LDField.WIDTH and HEIGHT, so
        // IsFieldPresented is only reached with coordinates inside those bounds.
        if (!CanPlaceDonutBox(position.X, position.Y) || !CanPlaceDonutBox(position.X+1, position.Y) ||
           !CanPlaceDonutBox(position.X, position.Y+1) ||
           !CanPlaceDonutBox(position.X + 1, position.Y + 1) )
        {
            Debug.LogError("Can't place donut box");
            return;
        }

        if (!IsFieldPresented(position.X, position.Y) || !IsFieldPresented(position.X + 1, position.Y) ||
           !IsFieldPresented(position.X, position.Y + 1) ||
           !IsFieldPresented(position.X + 1, position.Y + 1))
        {
            Debug.LogError("Can't place donut box (field not presented)");
            return;
        }

        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }

        levelParameters.colorPattern[position.X, position.Y] = 26;
        levelParameters.colorPattern[position.X + 1, position.Y] = 27;
        levelParameters.colorPattern[position.X, position.Y + 1] = 27;
        levelParameters.colorPattern[position.X + 1, position.Y + 1] = 27;

        main.CellChanged(position);
        main.CellChanged(new IPoint( position.X + 1, position.Y));
        main.CellChanged(new IPoint(position.X , position.Y + 1));
        main.CellChanged(new IPoint(position.X + 1, position.Y + 1));
    }

    public void RemoveDonutBox(IPoint position)
    {
        if (levelParameters.colorPattern == null)
        {
            levelParameters.InitColorPattern();
        }
        // The clicked cell must hold a donut value; the root from GetDonutBoxRoot is the corner
        // from which all four cells are reset, and NAN aborts with an error.
        if (!Common.IsDonutBox(levelParameters.colorPattern[position.X, position.Y]))
        {
            return;
        }
        IPoint donutRoot = levelParameters.GetDonutBoxRoot(position.X, position.Y);
        if(donutRoot == IPoint.NAN)
        {
            Debug.LogError("Can't find root donut box");
            return;
        }
        levelParameters.colorPattern[donutRoot.X, donutRoot.Y] = -1;
        levelParameters.colorPattern[donutRoot.X + 1, donutRoot.Y] = -1;
        levelParameters.colorPattern[donutRoot.X, donutRoot.Y + 1] = -1;
        levelParameters.colorPattern[donutRoot.X + 1, donutRoot.Y + 1] = -1;

        main.CellChanged(donutRoot);
        main.CellChanged(new IPoint(donutRoot.X + 1, donutRoot.Y));
        main.CellChanged(new IPoint(donutRoot.X, donutRoot.Y + 1));
        main.CellChanged(new IPoint(donutRoot.X + 1, donutRoot.Y + 1));
    }

    /// <summary>
    /// False when fieldPattern does not exist or the cell is 0 or -1; only positive values count as
    /// present.
    /// </summary>
    private bool IsFieldPresented(int x, int y)
    {
        if (levelParameters.fieldPattern == null)
        {
            return false;
        }
        if (levelParameters.fieldPattern[x, y] <= 0) //cell not activated
        {
            return false;
        }
        return true;
    }

    public bool HaveDonutAtPos(int x, int y)
    {
        // False whenever no color pattern exists yet.
        return levelParameters.colorPattern != null && Common.IsDonutBox(levelParameters.colorPattern[x, y]);
    }

    /// <summary>
    /// True only for an in-bounds cell with nothing in any existing layer: color -1, no firefly,
    /// flowerbed, ingredient type, special, modifier or jar. Layers not created yet count as empty.
    /// </summary>
    public bool CanPlaceDonutBox(int x, int y)
    {
        if (x < 0 || y < 0 || x >= LDField.WIDTH || y >= LDField.HEIGHT)
        {
            return false;
        }
        if (levelParameters.colorPattern != null && levelParameters.colorPattern[x, y] != -1)
        {
            return false;
        }
        if (levelParameters.fireflyPattern != null && levelParameters.fireflyPattern[x, y] != 0)
        {
            return false;
        }
        if (levelParameters.flowerbedPattern != null && levelParameters.flowerbedPattern[x, y] != "")
        {
            return false;
        }
        if (levelParameters.ingredientData != null && levelParameters.ingredientData[x, y]!= null && levelParameters.ingredientData[x, y].type != 0)
        {
            return false;
        }
        if (levelParameters.specialsPattern != null && levelParameters.specialsPattern[x, y] != 0)
        {
            return false;
        }
        if (levelParameters.modifiersPattern != null && levelParameters.modifiersPattern[x, y] != 0)
        {
            return false;
        }
        if(levelParameters.jarData != null && levelParameters.jarData[x, y] != null)
        {
            return false;
        }
        return true;
    }
}
