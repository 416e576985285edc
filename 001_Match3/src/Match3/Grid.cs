/*
 * Holds a level's cells in a two-dimensional array built from a level structure, where a null
 * entry is a hole with no cell. Callers use it for bounds checks, coordinate and neighbour
 * lookups, rectangle, row and column scans, predicate queries over cells and their chips, and
 * random cell picks. Neighbour chip queries ask the wall manager on the M3Core singleton, and
 * random picks draw from M3Core's random source. Width and Height are fixed at construction.
 */
using System;
using System.Collections.Generic;


namespace Match3
{
    public class Grid
    {
        /// <summary>
        /// Indexed [x, y]. A null entry marks a position inside the bounds that has no cell, and
        /// the scans below skip it.
        /// </summary>
        private readonly Cell[,] _cells;

        public readonly int Width;
        public readonly int Height;
        public readonly IRect Bounds;

        public Grid(ILevelStructure levelStructure)
        {
            Width = levelStructure.GetWidth();
            Height = levelStructure.GetHeight();

            // Width and Height are set before `this` is passed to the helpers, so the helpers can
            // read them.
            _cells = LevelInitializeHelper.InitializeCells(this, levelStructure);
            Bounds = LevelInitializeHelper.InitializeBounds(this);
        }

        /// <summary>
        /// True only for 0 &lt;= x &lt; Width and 0 &lt;= y &lt; Height. Unlike CellExists, it does
        /// not check whether a cell is present, so a hole still counts as in bounds.
        /// </summary>
        public bool IsInGridBounds(int x, int y)
        {
	        if (x < 0) {
				return false;
	        }

	        if (y < 0) {
				return false;
	        }

	        if (x >= Width) {
		        return false;
	        }

	        if (y >= Height) {
		        return false;
	        }

	        return true;
        }

        public bool CellExists(int x, int y)
        {
	        if (x < 0) {
		        return false;
	        }

	        if (y < 0){
		        return false;
	        }
	        
	        if (x >= Width) {
		        return false;
	        }

	        if (y >= Height) {
		        return false;
	        }

	        // A position inside the bounds can still be a hole.
	        if (_cells[x,y] == null) {
		        return false;
	        }

	        return true;
        }

        /// <summary>
        /// Only the upper bounds get the custom exception. A negative index fails in the array
        /// access instead, and an in-range hole returns null.
        /// </summary>
        public Cell GetCell(int x, int y)
        {
	        if (x >= Width) {
				throw new Exception("CELL out of range X: "+x);
	        }
			if (y >= Height) {
				throw new Exception("CELL out of range Y: " + y);
			}

			return _cells[x, y];
		}

		public Cell GetCell(IPoint pos)
		{
			return GetCell(pos.X, pos.Y);
		}

        /// <summary>
        /// Returns null instead of throwing when the position is out of range or a hole.
        /// </summary>
        public Cell GetCellSafe(int x, int y)
        {
	        if (!CellExists(x, y)) {
		        return null;
	        }

	        return _cells[x, y];
		}

        /// <summary>
        /// y grows downward, so DOWN adds 1 to y and TOP subtracts 1; diagonals change both. For
        /// example, (2,0) with TOP gives (2,-1), and GetCellSafe returns null. A direction not
        /// listed leaves the position unchanged, so the current cell comes back.
        /// </summary>
        public Cell GetNeighbourCell(IPoint currentPos, Direction dir)
        {
            var x = currentPos.X;
            var y = currentPos.Y;

            switch (dir)
            {
                case Direction.DOWN:
                    y += 1;
                    break;

                case Direction.LEFT:
                    x -= 1; break;

                case Direction.TOP:
                    y -= 1;
                    break;

                case Direction.RIGHT:
                    x += 1;
                    break;

                case Direction.DOWNLEFT:
					y += 1;
		            x -= 1;
		            break;

				case Direction.DOWNRIGHT:
					y += 1;
					x += 1;
					break;

				case Direction.TOPLEFT:
					y -= 1;
					x -= 1;
					break;

				case Direction.TOPRIGHT:
					y -= 1;
					x += 1;
					break;
			}

            return GetCellSafe(x, y);
        }

        /// <summary>
        /// width and height are half-extents around pos, so the scan covers (2*width+1) by
        /// (2*height+1) positions. For example, pos (3,3) with 1 and 1 covers x 2..4 and y 2..4, up
        /// to 9 cells. Positions off the grid and holes are skipped.
        /// </summary>
        public List<Cell> GetCellsInRectOfCenter(IPoint pos, int width, int height)
        {
            var list = new List<Cell>();

            var startX = pos.X - width;
            var endX = pos.X + width;

            var startY = pos.Y - height;
            var endY = pos.Y + height;

            for (int x = startX; x <= endX; x++) {
	            for (int y = startY; y <= endY; y++) {
		            if (CellExists(x, y)) {
			            var cell = GetCell(x, y);
			            list.Add(cell);
		            }
	            }
            }

            return list;
        }

        /// <summary>
        /// y is not range-checked, so a row outside 0..Height-1 fails in the array access.
        /// </summary>
        public List<Cell> GetCellsOfY(int y)
        {
	        var res = new List<Cell>();

	        for (int x = 0; x < Width; x++) {
		        var cell = _cells[x, y];
		        if (cell != null) {
					res.Add(cell);
		        }
	        }

	        return res;

        }

        public List<Cell> GetCellsOfX(int x)
        {
	        var res = new List<Cell>();

	        for (int y = 0; y < Height; y++) {
		        var cell = _cells[x, y];
		        if (cell != null) {
			        res.Add(cell);
		        }
	        }

	        return res;

        }

        /// <summary>
        /// Column-major order: every y of column 0 comes first, then column 1, and so on.
        /// </summary>
        public List<Cell> GetAllExistingCells()
        {
	        var res = new List<Cell>();
	        
			for (int x = 0; x < Width; x++) {
		        for (int y = 0; y < Height; y++) {
			        var cell = _cells[x, y];
			        if (cell != null) {
				        res.Add(cell);
			        }
		        }
	        }

			return res;
        }

        public List<Cell> GetCellsByFunc(Func<Cell, bool> f)
        {
	        var res = new List<Cell>();

	        for (int x = 0; x < Width; x++) {
		        for (int y = 0; y < Height; y++) {
			        var cell = GetCellSafe(x,y);
			        if (cell != null && f(cell)) {
				        res.Add(cell);
			        }
		        }
	        }

	        return res;

		}

		/// <summary>
		/// Holes and cells with no chip are skipped before f is called, so f never sees null.
		/// </summary>
		public List<Chip> GetChipsByFunc(Func<Chip, bool> f)
        {
			var res = new List<Chip>();

			for (int x = 0; x < Width; x++) {
				for (int y = 0; y < Height; y++) {
					var cell = GetCellSafe(x, y);
					if (cell != null && cell.Chip != null && f(cell.Chip)) {
						res.Add(cell.Chip);
					}
				}
			}

			return res;
		}

        /// <summary>
        /// Checks orthogonal neighbours only, in the order left, right, top, down. A neighbour with
        /// a chip is left out when the wall manager reports a wall between pos and that neighbour.
        /// </summary>
        public List<Chip> GetAvailableNeigboursWithChip(IPoint pos)
        {
	        var res = new List<Chip>();

			var neigbourLeftCell = GetNeighbourCell(pos, Direction.LEFT);
			if (neigbourLeftCell != null && neigbourLeftCell.Chip != null && !M3Core.Instance.WallManager.HasWallBetweenCells(pos, neigbourLeftCell.Pos)) {
				res.Add(neigbourLeftCell.Chip);
			}

			var neigbourRightCell = GetNeighbourCell(pos, Direction.RIGHT);
			if (neigbourRightCell != null && neigbourRightCell.Chip != null && !M3Core.Instance.WallManager.HasWallBetweenCells(pos, neigbourRightCell.Pos)) {
				res.Add(neigbourRightCell.Chip);
			}

			var neigbourTopCell = GetNeighbourCell(pos, Direction.TOP);
			if (neigbourTopCell != null && neigbourTopCell.Chip != null && !M3Core.Instance.WallManager.HasWallBetweenCells(pos, neigbourTopCell.Pos)) {
				res.Add(neigbourTopCell.Chip);
			}

			var neigbourBotCell = GetNeighbourCell(pos, Direction.DOWN);
			if (neigbourBotCell != null && neigbourBotCell.Chip != null && !M3Core.Instance.WallManager.HasWallBetweenCells(pos, neigbourBotCell.Pos)) {
				res.Add(neigbourBotCell.Chip);
			}

			return res;
        }

        /// <summary>
        /// Builds the full matching list only to read its count.
        /// </summary>
        public int CountChipsByFunc(Func<Chip, bool> f) {
	        var chips = GetChipsByFunc(f);
	        return chips.Count;

		}

        /// <summary>
        /// Returns at the first match, without building a list.
        /// </summary>
        public bool HasAnyChipByFunc(Func<Chip, bool> f) {
	        for (int x = 0; x < Width; x++) {
		        for (int y = 0; y < Height; y++) {
			        var cell = GetCellSafe(x, y);
			        if (cell != null && cell.Chip != null && f(cell.Chip)) {
				        return true;
			        }
		        }
	        }

	        return false;
        }

        public void ForeachExistingChip(Action<Chip> f) {
	        for (int x = 0; x < Width; x++) {
		        for (int y = 0; y < Height; y++) {
			        var cell = GetCellSafe(x, y);
			        if (cell != null && cell.Chip != null) {
				        f(cell.Chip);
			        }
		        }
	        }
        }

        /// <summary>
        /// The count check makes sure at least one matching cell exists before sampling, so the
        /// loop below can end. Without it, a grid with no match would spin forever. Each try picks
        /// random coordinates and retries on a hole or a filter rejection.
        /// </summary>
        public Cell GetRandomCell(Func<Cell, bool> filter = null) {
			if (GetCellsByFunc(c => filter == null || filter(c)).Count == 0) {
				return null;
			}

			while (true) {
				var rndX = Utils.RandomUtils.RandomFromRange(M3Core.Instance.Random,0, Width);
				var rndY = Utils.RandomUtils.RandomFromRange(M3Core.Instance.Random, 0, Height);

				var cell = GetCellSafe(rndX, rndY);
				if (cell == null || (filter != null && filter(cell) == false)) {
					continue;
				}

				return cell;
			}
		}
    }
}
