/*
 * Drives chip falling on the board by starting fall, teleport and spawn logic processes through
 * M3Core's ProcessManager rather than moving chips itself. The constructor reads the grid,
 * BornManager and TeleportManager from M3Core.Instance, so those must exist first. It builds a
 * CellData per cell listing the positions a chip may fall to, and groups positions into columns
 * that start at born points and follow straight drops, teleports and hole links. Update runs only
 * while FallFlag is set and clears it on entry, so another component must set it again to get the
 * next pass. Each pass recomputes which cells born points can feed, tries teleport, fall and spawn
 * for every cell from the bottom up, and then stores each column's largest continuous-fall count,
 * which GetFallTiming turns into a fall duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace Match3
{
  public class FallManager
  {
    /// <summary>
    /// Starts true so the first Update runs. Update clears it on entry, and it is never set back
    /// inside this class.
    /// </summary>
    public bool FallFlag { get; set; }

    /// <summary>
    /// Indexed [x, y] and null wherever the grid had no cell. It is filled once in the constructor
    /// from the grid as it was then.
    /// </summary>
    public CellData[,] Cells;

    /// <summary>
    /// Rebuilt on every Update pass. It is true where chips from some born point can arrive through
    /// child links and teleports without being stopped by a non-fallable chip or a blanket.
    /// </summary>
    private readonly bool[,] _cellsReachableToBorns;

    private readonly Grid _grid;

    private readonly int _width;
    private readonly int _height;
    private readonly bool _diagonalAllowed;
    /// <summary>
    /// Flipped on every diagonal lookup, so the preferred diagonal side alternates from one lookup
    /// to the next, across all cells.
    /// </summary>
    private bool _diagonalRight;

    /// <summary>
    /// Maps each traced position to its column. GetColumn uses this map and throws for a position
    /// that was never traced.
    /// </summary>
    private Dictionary<IPoint, Column> _columnByPoint;
    private List<Column> _splittedColumns;

    /// <summary>
    /// _width, _height and _diagonalAllowed are assigned before InitializeCellsData because
    /// GetChildCells reads them. The reachability array is only sized here and gets its values in
    /// Update.
    /// </summary>
    public FallManager(bool diagonalAllowed)
    {
      FallFlag = true;

      _grid = M3Core.Instance.Grid;

      _width = _grid.Width;
      _height = _grid.Height;
      _diagonalAllowed = diagonalAllowed;
      Cells = InitializeCellsData();

      _cellsReachableToBorns = new bool[_width, _height];

      InitializeSplittedColumns();
    }

    public void Update()
    {
      if (!FallFlag)
      {
        return;
      }

      FallFlag = false;

      RecalculateCellsReachableToBorns();

      // Y grows downward, since a straight fall goes to Y + 1. Rows therefore run from the largest
      // Y upward, so lower cells are handled before the cells above them in the same pass.
      for (int row = _height - 1; row >= 0; row--)
      {
        for (int column = _width - 1; column >= 0; column--)
        {
          CellData cell = Cells[column, row];

          if (cell != null)
          {
            // The teleport attempt comes before the ordinary fall for the same cell. After both,
            // an empty born cell that can accept a chip starts a spawn process.
            TeleportChipFromCell(cell);
            FallChipFromCell(cell);

            if (M3Core.Instance.BornManager.IsBorn(column, row) &&
                cell.Cell.Chip == null &&
                cell.Cell.CanFallInMeNow())
            {
              M3Core.Instance.ProcessManager.StartLogicProcess(new BornChip_LogicProcess(cell.Cell));
            }
          }
        }
      }

      // Stores, per column, the largest ContiniousFallsCount among chips currently in it. For
      // example, chips with counts 0, 2 and 5 give 5, and an empty column gives 0. GetFallTiming
      // later reads this value.
      for (var i = 0; i < _splittedColumns.Count; i++)
      {
        Column column = _splittedColumns[i];
        int maxFalls = 0;
        for (var jj = 0; jj < column.Count; jj++)
        {
          IPoint p = column[jj];
          Cell cell = M3Core.Instance.Grid.GetCellSafe(p.X, p.Y);
          if (cell != null && cell.Chip != null)
          {
            maxFalls = Mathf.Max(maxFalls, cell.Chip.ContiniousFallsCount);
          }
        }

        column.maxContiniousFallsCount = maxFalls;
      }
    }

    /// <summary>
    /// Returns true only when a fall process was started. When no target is free, a chip that has
    /// counted falls and is neither falling nor being born is treated as landed. Its count is reset
    /// and EndFallChip and OnMoveEnd fire once, because the reset stops the next pass from
    /// repeating them.
    /// </summary>
    private bool FallChipFromCell(CellData from_cell)
    {
      if (from_cell.Cell.Chip == null)
      {
        return false;
      }

      Cell to_cell = GetChildCellToFallFromCurrentNow(from_cell);

      if (to_cell == null)
      {
        if (!from_cell.Cell.Chip.States.Falling.Exists() && 
            !from_cell.Cell.Chip.States.Borning.Exists() &&
            from_cell.Cell.Chip.ContiniousFallsCount > 0)
        {
          from_cell.Cell.Chip.ContiniousFallsCount = 0;
          M3Core.Instance.ProcessManager.StartLogicProcess(new EndFallChip_LogicProcess(from_cell.Cell.Chip));
          from_cell.Cell.Chip.TopModel.OnMoveEnd();
        }
        
        return false;
      }

      // A count of 0 marks the first step of a fall chain, so OnMoveStart fires once per chain and
      // not on every step.
      if (from_cell.Cell.Chip.ContiniousFallsCount == 0)
      {
        from_cell.Cell.Chip.TopModel.OnMoveStart();
      }

      M3Core.Instance.ProcessManager.StartLogicProcess(new FallChip_LogicProcess(from_cell.Cell, to_cell, FallReason.COMMON));

      // With delayed falls enabled, the first step of a chain (count 1) locks the vacated cell
      // against new falls for NewFallDelay, so the next chip from above does not follow
      // immediately.
      if (Constants.NeedDelayedFallForEachChip && to_cell.Chip.ContiniousFallsCount == 1)
      {
        M3Core.Instance.ProcessManager.StartLogicProcess(
          new SetCellStateProcess(new List<Cell> { from_cell.Cell }, CellState.LOCK_FROM_FALL_IN_ME, Constants.NewFallDelay));
      }

      return true;
    }

    /// <summary>
    /// A straight drop is always tried first. Diagonals are tried only when allowed, and both sides
    /// are tried in the alternating order, so a blocked first side still falls back to the other
    /// side.
    /// </summary>
    private Cell GetChildCellToFallFromCurrentNow(CellData from_cell)
    {
      Cell to_cell = null;

      to_cell = GetChildCellToFallFromCurrent(from_cell, FallType.STRAIGHT);

      if (to_cell != null)
      {
        return to_cell;
      }

      if (_diagonalAllowed)
      {
        FallType diagonalType = FallType.DIAGONAL_LEFT;

        FallType diagonalType2 = FallType.DIAGONAL_RIGHT;

        _diagonalRight = !_diagonalRight;

        if (_diagonalRight)
        {
          diagonalType = FallType.DIAGONAL_RIGHT;

          diagonalType2 = FallType.DIAGONAL_LEFT;
        }

        to_cell = GetChildCellToFallFromCurrent(from_cell, diagonalType);

        if (to_cell != null)
        {
          return to_cell;
        }

        to_cell = GetChildCellToFallFromCurrent(from_cell, diagonalType2);
      }

      return to_cell;
    }

    /// <summary>
    /// Returns null when the cell has no child in that direction, for example at the board edge, or
    /// when any rule in CanFallFromCellToCellNow refuses the move.
    /// </summary>
    private Cell GetChildCellToFallFromCurrent(CellData from_cell, FallType type)
    {
      if (from_cell.ChildCells.TryGetValue(type, out var child) &&
          CanFallFromCellToCellNow(from_cell.Cell, child, type))
      {
        return _grid.GetCell(child.X, child.Y);
      }

      return null;
    }

    /// <summary>
    /// Each check can veto the move. A diagonal move is refused when the target will be filled from
    /// directly above, so sideways slides only fill cells the straight flow cannot reach. Any move
    /// is refused into a teleport exit that its entrance is about to feed, across a wall, or
    /// between doughs.
    /// </summary>
    private bool CanFallFromCellToCellNow(Cell from_cell, IPoint to_pos, FallType type)
    {
      if (from_cell == null)
      {
        return false;
      }

      if (!from_cell.CanFallFromMeNow())
      {
        return false;
      }

      if (!_grid.CellExists(to_pos.X, to_pos.Y))
      {
        return false;
      }

      Cell to_cell = _grid.GetCell(to_pos.X, to_pos.Y);

      if (!to_cell.CanFallInMeNow())
      {
        return false;
      }

      if (type != FallType.STRAIGHT)
      {
        #region CanFallStraightToCurrent2

        if (CanFallStraightToCurrent2(to_cell))
        {
          return false;
        }
        #endregion
      }

      if (TeleportIsReadyToFillCell(to_pos))
      {
        return false;
      }

      if (HasWallBetweenCells(from_cell.Pos, to_cell.Pos, type))
      {
        return false;
      }

      if (HasDoughsBetweenCells(from_cell.Pos, to_cell.Pos))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Decides whether a cell will be refilled from straight above. With no cell above, a teleport
    /// exit looks at the entrance cell instead, and a born cell counts as fed. Otherwise a wall or
    /// blanket blocks the feed, a chip above feeds only if it is static-fallable, and an empty cell
    /// above feeds only if it is a born point or reachable from one.
    /// </summary>
    private bool CanFallStraightToCurrent2(Cell cell)
    {
      Cell topCell = _grid.GetNeighbourCell(cell.Pos, Direction.TOP);
      
      if (topCell == null)
      {
        TunerTeleportBase teleportTuner = M3Core.Instance.TeleportManager.GetTeleportByOutPoint(cell.Pos);
        if (teleportTuner != null)
        {
          topCell = _grid.GetCellSafe(teleportTuner.In.X, teleportTuner.In.Y);
        } else if (M3Core.Instance.BornManager.IsBorn(cell.Pos.X, cell.Pos.Y)) {
            return true;
          }
          else
        {
          return false;
        }
      }

      if (HasWallBetweenCells(cell.Pos, topCell.Pos))
      {
        return false;
      }

      if (M3Core.Instance.BlanketManager.BlanketExists(topCell.Pos))
      {
        return false;
      }

      if (topCell.Chip != null)
      {
        return topCell.Chip.IsStaticFallable();
      }

      if (M3Core.Instance.BornManager.IsBorn(topCell.Pos.X, topCell.Pos.Y))
      {
        return true;
      }

      if (_cellsReachableToBorns[topCell.Pos.X, topCell.Pos.Y])
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Clears every flag, then floods from each non-null born point. It expects each born position
    /// to have a CellData, because the flood reads its Cell.
    /// </summary>
    private void RecalculateCellsReachableToBorns()
    {
      int x;
      for (x = 0; x < _width; ++x)
      {
        int y;
        for (y = 0; y < _height; ++y)
        {
          _cellsReachableToBorns[x, y] = false;
        }
      }

      var borns = M3Core.Instance.BornManager.Borns;

      int lastIndex0 = borns.GetUpperBound(0);
      int lastIndex1 = borns.GetUpperBound(1);
      for (int x1 = borns.GetLowerBound(0); x1 <= lastIndex0; ++x1)
      {
        for (int y = borns.GetLowerBound(1); y <= lastIndex1; ++y)
        {
          var born = borns[x1, y];
          if (born != null)
          {
            _cellsReachableToBorns[born.Pos.X, born.Pos.Y] = true;
            CellData cellData = Cells[born.Pos.X, born.Pos.Y];
            MarkAllChildrenAsReachable(cellData, _cellsReachableToBorns);
          }
        }
      }
    }

    /// <summary>
    /// Recursive depth-first flood. A cell holding a non-static-fallable chip, or covered by a
    /// blanket, is marked by its caller but passes nothing further down. Each target is marked
    /// before recursing, so loops through teleports end.
    /// </summary>
    private void MarkAllChildrenAsReachable(CellData cellData, bool[,] reachableCells)
    {
      if (cellData.Cell.Chip != null && !cellData.Cell.Chip.IsStaticFallable())
      {
        return;
      }

      if (M3Core.Instance.BlanketManager.BlanketExists(cellData.Cell.Pos))
      {
        return;
      }

      foreach (var childCell in cellData.ChildCells)
      {
        if (!reachableCells[childCell.Value.X, childCell.Value.Y]
            && !HasWallBetweenCells(cellData.Cell.Pos, childCell.Value, childCell.Key))
        {
          CellData childCellData = Cells[childCell.Value.X, childCell.Value.Y];
          reachableCells[childCell.Value.X, childCell.Value.Y] = true;
          MarkAllChildrenAsReachable(childCellData, reachableCells);
        }
      }

      TunerTeleportBase teleportTuner = M3Core.Instance.TeleportManager.GetTeleportByInPoint(cellData.Cell.Pos);

      if (teleportTuner != null)
      {
        if (!reachableCells[teleportTuner.Out.X, teleportTuner.Out.Y])
        {
          CellData childCellData = Cells[teleportTuner.Out.X, teleportTuner.Out.Y];
          reachableCells[teleportTuner.Out.X, teleportTuner.Out.Y] = true;
          MarkAllChildrenAsReachable(childCellData, reachableCells);
        }
      }

    }

    private CellData[,] InitializeCellsData()
    {
      var data = new CellData[_width, _height];

      for (var x = 0; x < _width; ++x)
      {
        for (var y = 0; y < _height; ++y)
        {
          if (_grid.CellExists(x, y))
          {
            var cell = _grid.GetCell(x, y);

            var childCells = GetChildCells(cell);

            data[x, y] = new CellData(cell, childCells);
          }
        }
      }

      return data;
    }

    /// <summary>
    /// Adds only the directions whose neighbour cell exists, and adds diagonals only when diagonal
    /// falls are allowed. A bottom-row cell can therefore have an empty dictionary.
    /// </summary>
    private Dictionary<FallType, IPoint> GetChildCells(Cell cell)
    {
      Dictionary<FallType, IPoint> dic = new Dictionary<FallType, IPoint>();

      Cell cellStraight = _grid.GetNeighbourCell(cell.Pos, Direction.DOWN);

      if (cellStraight != null)
      {
        dic.Add(FallType.STRAIGHT, cellStraight.Pos);
      }

      if (_diagonalAllowed)
      {
        Cell cellDLeft = _grid.GetNeighbourCell(cell.Pos, Direction.DOWNLEFT);

        if (cellDLeft != null)
        {
          dic.Add(FallType.DIAGONAL_LEFT, cellDLeft.Pos);
        }

        Cell cellDRight = _grid.GetNeighbourCell(cell.Pos, Direction.DOWNRIGHT);

        if (cellDRight != null)
        {
          dic.Add(FallType.DIAGONAL_RIGHT, cellDRight.Pos);
        }
      }

      return dic;
    }

    /// <summary>
    /// For a diagonal step, the chip can pass the corner through the cell below start or through
    /// the cell above end. The step is blocked when each of these two routes has a wall on at least
    /// one of its two legs, which the four paired checks cover. If one corner cell is missing, that
    /// route is unavailable, so any wall on the remaining route blocks.
    /// </summary>
    private bool HasWallBetweenCells(IPoint start, IPoint end, FallType fallType)
    {
      if (fallType == FallType.STRAIGHT)
      {
        return HasWallBetweenCells(start, end);
      }
      else
      {
        Cell cellStraight = _grid.GetNeighbourCell(start, Direction.DOWN);

        Cell cell2Straight = _grid.GetNeighbourCell(end, Direction.TOP);

        bool hasWallStraight = cellStraight != null ? HasWallBetweenCells(start, cellStraight.Pos) : false;

        bool hasWall2Straight = cell2Straight != null ? HasWallBetweenCells(end, cell2Straight.Pos) : false;

        if (hasWallStraight && hasWall2Straight)
        {
          return true;
        }

        bool hasWallDiagonal = cell2Straight != null ? HasWallBetweenCells(start, cell2Straight.Pos) : false;

        bool hasWall2Diagonal = cellStraight != null ? HasWallBetweenCells(end, cellStraight.Pos) : false;

        if (hasWallDiagonal && hasWall2Diagonal)
        {
          return true;
        }

        if (hasWallDiagonal && hasWallStraight)
        {
          return true;
        }

        if ((cell2Straight != null ? HasWallBetweenCells(end, cell2Straight.Pos) : false)
            && hasWall2Diagonal)
        {
          return true;
        }

        if (cellStraight == null && cell2Straight != null)
        {
          if (HasWallBetweenCells(start, cell2Straight.Pos) || HasWallBetweenCells(end, cell2Straight.Pos))
          {
            return true;
          }
        }

        if (cell2Straight == null && cellStraight != null)
        {
          if (HasWallBetweenCells(start, cellStraight.Pos) || HasWallBetweenCells(end, cellStraight.Pos))
          {
            return true;
          }
        }
      }

      return false;
    }

    private bool HasWallBetweenCells(IPoint pos1, IPoint pos2)
    {
      return M3Core.Instance.WallManager.HasWallBetweenCells(pos1, pos2);
    }

    /// <summary>
    /// The two checked positions are the cell below start and the cell above end. For a diagonal
    /// step these are the two corner cells, so dough in both blocks the step. For a straight step
    /// they are end and start themselves.
    /// </summary>
    private bool HasDoughsBetweenCells(IPoint start, IPoint end)
    {
      if (M3Core.Instance.OnGridStableManagers.DoughManager.DoughExists(start.X, start.Y + 1)
          && M3Core.Instance.OnGridStableManagers.DoughManager.DoughExists(end.X, end.Y - 1))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// When the exit cell cannot accept a chip yet, the method first tries to let the exit's own
    /// chip fall away, then checks again. It returns true only when a teleport process was started.
    /// </summary>
    private bool TeleportChipFromCell(CellData from_cell)
    {
      if (from_cell.Cell.Chip == null)
      {
        return false;
      }

      TunerTeleportBase teleportTuner = M3Core.Instance.TeleportManager.GetTeleportByInPoint(from_cell.Cell.Pos);

      if (teleportTuner == null)
      {
        return false;
      }

      if (!from_cell.Cell.Chip.CanFallNow())
      {
        return false;
      }

      Cell to_cell = M3Core.Instance.Grid.GetCell(teleportTuner.Out.X, teleportTuner.Out.Y);

      if (!to_cell.CanFallInMeNow())
      {
        CellData cellData = Cells[teleportTuner.Out.X, teleportTuner.Out.Y];

        if (cellData != null)
        {
          FallChipFromCell(cellData);

          if (!to_cell.CanFallInMeNow())
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      M3Core.Instance.ProcessManager.StartLogicProcess(new FallChip_LogicProcess(from_cell.Cell, to_cell, FallReason.TELEPORT));

      return true;
    }

    /// <summary>
    /// True when pos is a teleport exit whose entrance holds a chip that can fall now. The exit is
    /// then kept for that chip, and every ordinary fall into it is refused.
    /// </summary>
    private bool TeleportIsReadyToFillCell(IPoint pos)
    {
      TunerTeleportBase teleportTuner = M3Core.Instance.TeleportManager.GetTeleportByOutPoint(pos);

      if (teleportTuner == null)
      {
        return false;
      }


      Cell from_cell = M3Core.Instance.Grid.GetCell(teleportTuner.In.X, teleportTuner.In.Y);

      if (from_cell.Chip == null)
      {
        return false;
      }

      if (!from_cell.Chip.CanFallNow())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The column maximum is clamped into the table. For example, with a 4-entry table a maximum of
    /// 7 uses index 3, the last entry.
    /// </summary>
    public float GetFallTiming(IPoint pos)
    {
      int maxFalls = GetMaxContiniousFallsCountByPos(pos);
      maxFalls = Mathf.Clamp(maxFalls, 0, Constants.Instance.FallTimingByContiniousFallsCount.Length - 1);
      return Constants.Instance.FallTimingByContiniousFallsCount[maxFalls];
    }

    public int GetMaxContiniousFallsCountByPos(IPoint pos)
    {
      return GetColumn(pos).maxContiniousFallsCount;
    }

    /// <summary>
    /// Only a step that changes X adopts the destination column's maximum count, so a chip that
    /// slides sideways or teleports keeps pace with the column it joins. A maximum of 0 leaves the
    /// chip's own count unchanged.
    /// </summary>
    public void ChipFallStarted(Cell from_cell, Cell to_cell)
    {
      if (from_cell.Pos.X != to_cell.Pos.X)
      {
        int falls = GetMaxContiniousFallsCountByPos(to_cell.Pos);
        if (falls != 0)
        {
          from_cell.Chip.ContiniousFallsCount = falls;
        }
      }
    }

    /// <summary>
    /// Columns traced from born points are added first, so they own their positions. Every
    /// still-unmapped position is then traced. A traced column that shares a position with an
    /// existing column is merged into it, and one that shares none is added as a new column.
    /// </summary>
    private void InitializeSplittedColumns()
    {
      _columnByPoint = new Dictionary<IPoint, Column>();
      _splittedColumns = new List<Column>();

      var borns = M3Core.Instance.BornManager.Borns;
      int lastIndex0 = borns.GetUpperBound(0);
      int lastIndex1 = borns.GetUpperBound(1);
      for (int x = borns.GetLowerBound(0); x <= lastIndex0; ++x)
      {
        for (int y = borns.GetLowerBound(1); y <= lastIndex1; ++y)
        {
          var born = borns[x, y];
          if (born != null)
          {
            foreach (Column col in InitializeSplittedColumns(born.Pos))
            {
              AddColumn(col);
            }
          }
        }
      }

      for (var y = 0; y < _height; ++y)
      {
        for (var x = 0; x < _width; ++x)
        {
          IPoint pos = new IPoint(x, y);
          if (_columnByPoint.ContainsKey(pos)) { continue; }

          List<Column> cols = InitializeSplittedColumns(pos);
          for (var kkk = 0; kkk < cols.Count; kkk++)
          {
            Column colWithNoJoints = cols[kkk];
            bool hasAdded = false;
            for (var jj = 0; jj < colWithNoJoints.Count; jj++)
            {
              IPoint curColumnPos = colWithNoJoints[jj];
              Column curColumnWithJoint = _splittedColumns.FirstOrDefault(a => a.Contains(curColumnPos));
              if (curColumnWithJoint != null)
              {
                hasAdded = true;
                for (var kk = 0; kk < colWithNoJoints.Count; kk++)
                {
                  if (!curColumnWithJoint.Contains(colWithNoJoints[kk]))
                  {
                    curColumnWithJoint.Add(colWithNoJoints[kk]);
                    if (!_columnByPoint.ContainsKey(colWithNoJoints[kk]))
                    {
                      _columnByPoint.Add(colWithNoJoints[kk], curColumnWithJoint);
                    }
                  }
                }
              }
            }

            if (!hasAdded)
            {
              AddColumn(colWithNoJoints);
            }
          }
        }
      }
    }

    private void AddColumn(Column column)
    {
      _splittedColumns.Add(column);
      foreach (IPoint p in column)
      {
        if (!_columnByPoint.ContainsKey(p))
        {
          _columnByPoint.Add(p, column);
        }
      }
    }

    /// <summary>
    /// Returns one column per queued start, beginning with startPos. With blocking holes, a hole's
    /// exit is queued as the start of a separate column instead of continuing the current one.
    /// </summary>
    private List<Column> InitializeSplittedColumns(IPoint startPos)
    {
      List<Column> result = new List<Column>();

      List<IPoint> poses = new List<IPoint>();

      poses.Add(startPos);

      while (poses.Count != 0)
      {
        Column column = new Column();
        column.startPos = poses[0];
        column.id = Column.ID++;
        IPoint curPos = column.startPos;
        // The Y bound stops the walk once it passes below the grid height.
        while (curPos != IPoint.NAN && curPos.Y <= M3Core.Instance.Grid.Height)
        {
          // Revisiting a position ends the column. This stops teleport loops and also ends the
          // blocking-hole case, where curPos is left unchanged and the next iteration finds it
          // already added.
          if (column.Contains(curPos))
          {
            curPos = IPoint.NAN;
            break;
          }

          column.Add(curPos);

          IPoint bottomPos = new IPoint(curPos.X, curPos.Y + 1);

          if (!M3Core.Instance.Grid.CellExists(bottomPos.X, bottomPos.Y))
          {
            TunerTeleportBase teleportTuner = M3Core.Instance.TeleportManager.GetTeleportByInPoint(curPos);

            if (teleportTuner != null)
            {
              curPos = teleportTuner.Out;
            }
            else
            {
              if (!M3Core.Instance.LevelStructure.IsBlockingHoles())
              {
                curPos = LevelInitializeHelper.FindOutPointOfHoleTeleport(M3Core.Instance.Grid, bottomPos);
              }
              else
              {
                IPoint outPoint = LevelInitializeHelper.FindOutPointOfHoleTeleport(M3Core.Instance.Grid, bottomPos);
                if (outPoint != IPoint.NAN && !_columnByPoint.ContainsKey(outPoint) && !poses.Contains(outPoint))
                {
                  poses.Add(outPoint);
                }
              }
            }
          }
          else
          {
            curPos = bottomPos;
          }
        }

        result.Add(column);

        poses.RemoveAt(0);
      }

      return result;
    }

    public Column GetColumn(IPoint pos)
    {
      return _columnByPoint[pos];
    }

    /// <summary>
    /// A list of positions from top to bottom along one fall path. ID is a static counter that only
    /// increases, so ids stay unique across FallManager instances within the process.
    /// </summary>
    public class Column : List<IPoint>
    {
      public static int ID = 0;

      public int id;
      
      public IPoint startPos;
      /// <summary>
      /// Refreshed at the end of each Update pass and read through GetFallTiming and
      /// ChipFallStarted.
      /// </summary>
      public int maxContiniousFallsCount;
    }
  }  

  /// <summary>
  /// Pairs a grid cell with the positions it can drop into, keyed by fall direction. It is built
  /// once by FallManager's constructor.
  /// </summary>
  public class CellData
  {
    public readonly Cell Cell;
    public readonly Dictionary<FallType, IPoint> ChildCells;

    public CellData(Cell cell, Dictionary<FallType, IPoint> childCells)
    {
      Cell = cell;
      ChildCells = childCells;
    }
  }
}
