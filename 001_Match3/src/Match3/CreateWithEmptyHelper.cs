
/*
 * Clears chips from cells that falling chips could never reach, unless the level config places a
 * piece there or a blanket covers the cell. RemoveUnderBlocks seeds a flood fill from the topmost
 * usable cell of each column and from every tuner born. SetAccessible and UpdateAccessibleFrom
 * call each other recursively to spread reachability straight down, through teleports and
 * diagonally. IsBlockingPiece decides where the spread stops: generators count as open, while
 * non-fallable top models and blankets block. Holes block when blockingHoles is set or a teleport
 * uses them.
 */
namespace Match3
{
	public class CreateWithEmptyHelper
	{
		protected IMatch3LevelParameters gameParams;

		protected ILevelStructure model;

		public CreateWithEmptyHelper(ILevelStructure model)
		{
			this.model = model;
			this.gameParams = model.GetParams();
		}

		public void RemoveUnderBlocks(Grid grid)
		{
			// Indexed [column, row]; every cell reached by the fill is set true.
			var accessible = new bool[grid.Width, grid.Height];
			for (int j = 0; j < grid.Width; j++)
			{
				bool generatorHappened = false;
				// Each column seeds the fill at most once, because the first row that passes ends
				// the scan with break.
				for (int i = 0; i < grid.Height; i++)
				{
					bool generator = IsGenerator(j, i);
					generatorHappened |= generator;
					// With blockingHoles on, rows below the top are considered only once a
					// generator has appeared at or above the current row of this column.
					if (i == 0 || !gameParams.blockingHoles || generatorHappened)
					{
						if (IsBlockingPiece(i, j, grid) || !FieldIsAvailable(grid, i, j) && i == 0)
						{
							// With blocking holes and no generator seen yet, the scan keeps going
							// down to look for one; otherwise the column has no entry point.
							if (gameParams.blockingHoles && !generatorHappened)
							{
								continue;
							}
							break;
						}

						SetAccessible(i, j, grid, accessible);
						break;
					}
				}
			}

			for (int j = 0; j < grid.Width; j++)
			{
				for (int i = 0; i < grid.Height; i++)
				{
					// Each tuner born position that is not blocked also seeds the fill, so cells
					// below it are kept.
					if (M3Core.Instance.BornManager.GetTunerBorn(j, i) != null)
					if (!IsBlockingPiece(i, j, grid))
					{
						SetAccessible(i, j, grid, accessible);
					}
				}
			}

			for (int i = 0; i < grid.Height; i++)
			{
				for (int j = 0; j < grid.Width; j++)
				{
					// A chip is kept if its cell was reached, if the config defines a piece there,
					// or if a blanket pattern covers the cell; every other chip is removed.
					if (!accessible[j, i]
					    && !GridConfigHelper.IsPieceInConfig(gameParams, i, j)
					    && !gameParams.CheckBlanketsPatternCollision(j, i))
					{
						Cell cell = grid.GetCellSafe(j, i);
						if (null != cell)
						{
							cell.Chip = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Spreads reachability from (row, col) straight down to the first present cell, skipping
		/// holes that do not block, and diagonally one row down. Example: from row 2, with a
		/// non-blocking hole at row 3 and an open cell at row 4, row 4 is marked; with
		/// blockingHoles on, the scan stops at row 3.
		/// </summary>
		private void UpdateAccessibleFrom(int row, int col, Grid grid, bool[,] accessible)
		{
			for (int i = row + 1; i < grid.Height; i++)
			{
				if (FieldIsAvailable(grid, i, col) && FieldIsAvailable(grid, i, col))
				{
					var newComparedPoint = new IPoint(col, i);
					if (IsBlockingPiece(i, col, grid) || M3Core.Instance.WallManager.HasWallBetweenCells(new IPoint(col, i - 1), newComparedPoint))
					{
						break;
					}
					else
					{
						SetAccessible(i, col, grid, accessible);
						// A teleport entering at the reached cell also makes its exit reachable,
						// unless the exit is blocking.
						var tuner = M3Core.Instance.TeleportManager.GetTeleportByInPoint(newComparedPoint);
						if (tuner != null && !IsBlockingPiece(tuner.Out.Y, tuner.Out.X, grid))
						{
							SetAccessible(tuner.Out.Y, tuner.Out.X, grid, accessible);
						}
						break;
					}
				}
				else
				{
					if (gameParams.blockingHoles || IsHoleUsedByTeleport(col, i, grid))
					{
						break;
					}
				}
			}

			if (row + 1 < grid.Height)
			{
				// Generators do not spread diagonally; only ordinary cells pass chips to the
				// lower-left and lower-right neighbours, and only when no wall isolates them.
				if (!IsGenerator(col, row))
				{
					if (col > 0
					    && FieldIsAvailable(grid, row + 1, col - 1)
					    && !IsBlockingPiece(row + 1, col - 1, grid)
					    && !M3Core.Instance.WallManager.IsWallIsolatedRightToLeft(row, col, row + 1, col - 1))
					{
						SetAccessible(row + 1, col - 1, grid, accessible);
					}

					if (col + 1 < grid.Width
					    && FieldIsAvailable(grid, row + 1, col + 1) 
					    && !IsBlockingPiece(row + 1, col + 1, grid) 
					    && !M3Core.Instance.WallManager.IsWallIsolatedLeftToRight(row, col, row + 1, col + 1))
					{
						SetAccessible(row + 1, col + 1, grid, accessible);
					}
				}
			}
		}

		/// <summary>
		/// The accessible check ends the mutual recursion, since each cell is expanded at most
		/// once.
		/// </summary>
		private void SetAccessible(int row, int col, Grid grid, bool[,] accessible)
		{
			if (!accessible[col, row])
			{
				accessible[col, row] = true;
				UpdateAccessibleFrom(row, col, grid, accessible);
			}
		}

		/// <summary>
		/// A teleport exit takes the blocking state of its entrance, so a blocked entrance also
		/// blocks the exit cell.
		/// </summary>
		private bool IsBlockingPiece(int row, int col, Grid grid)
		{
			bool isBlockingPiece = false;
			if (FieldIsAvailable(grid, row, col))
			{
				if (IsGenerator(col, row))
				{
					isBlockingPiece = false;
				}
				else
				{
					if (gameParams.CheckBlanketsPatternCollision(col, row))
						return true;

					ChipModelBase model = GetChip(grid, col, row);
					isBlockingPiece = null != model && !model.IsFallable();

					if (!isBlockingPiece)
					{
						TunerTeleportBase tuner = M3Core.Instance.TeleportManager.GetTeleportByOutPoint(new IPoint(col, row));
						if (tuner != null)
						{
							isBlockingPiece = IsBlockingPiece(tuner.In.Y, tuner.In.X, grid);
						}
					}
				}
			}
			else
			{
				if (IsGenerator(col, row))
				{
					isBlockingPiece = false;
				}
				else if (IsHoleUsedByTeleport(col, row, grid))
				{
					isBlockingPiece = true;
				}
				else
				{
					isBlockingPiece = gameParams.blockingHoles;
				}
			}

			return isBlockingPiece;
		}

		/// <summary>
		/// Treats a hole as used by a teleport when the cell directly below it is a teleport exit,
		/// or when any present cell above it in the same column is a teleport entrance.
		/// </summary>
		private bool IsHoleUsedByTeleport(int x, int y, Grid grid)
		{
			var teleport = new IPoint(x, y + 1);
			
			if (teleport.Y < grid.Height && M3Core.Instance.TeleportManager.GetTeleportByOutPoint(teleport) != null)
				return true;
			
			for (; y >= 0; y--)
			{
				if (FieldIsAvailable(grid, y, x))
				{
					if (M3Core.Instance.TeleportManager.GetTeleportByInPoint(new IPoint(x, y)) != null)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A cell is a generator when fieldPattern holds -1 there or the level places a jar there;
		/// when fieldPattern is null, only the jar test applies.
		/// </summary>
		private bool IsGenerator(int x, int y)
		{
			return (gameParams.fieldPattern != null && gameParams.fieldPattern[x, y] == -1) || model.IsJar(x, y);
		}

		private ChipModelBase GetChip(Grid grid, int x, int y)
		{
			Cell cell = grid.GetCellSafe(x, y);
			if (null != cell)
			{
				Chip chip = cell.Chip;
				if (null != chip)
				{
					return chip.TopModel;
				}
			}
			return null;
		}

		/// <summary>
		/// Takes (row, col), but the level parameters expect (x, y), hence the swapped order in the
		/// call.
		/// </summary>
		private bool FieldIsAvailable(Grid grid, int row, int col)
		{
			return gameParams.IsFieldPresent(col, row);
		}
	}
}
