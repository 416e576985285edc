/*
 * Board-editing helpers that replace or change the chip in a grid cell, cycle its color or level,
 * toggle board objects, and check board consistency. Most creators follow one path: confirm the
 * cell exists, destroy the old chip's GameObject, let LogicFactory build the new logic chip in the
 * cell, then let VisualFactory build its visual from cell.Chip. The NextLevel and NextColor entry
 * points read the cell's current top model, wrap the value into a fixed range and pass it to the
 * matching creator, so repeated calls on one cell step through the values. Apart from three static
 * fields, every method works on the shared M3Core.Instance: its grid, managers, random source,
 * level tasks and process manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
	public static class Match3CheatHelper {
		/// <summary>
		/// Expression-bodied, so every read yields false and nothing can switch it on at runtime.
		/// </summary>
		public static bool IsCheatsEnabled => false;

		public static bool IsDestroyByDblClickEnabled = false;
		/// <summary>
		/// Static callback that takes a grid point; it stays null until something assigns it.
		/// </summary>
		public static System.Action<IPoint> OnSelectChipAction;



		/// <summary>
		/// Replaces whatever chip is in the cell with a plain chip of the given color; a position
		/// outside the grid is ignored without error.
		/// </summary>
		public static void CheatCreateChip( ChipColor color, IPoint gridPos )
		{
			if (M3Core.Instance.Grid.CellExists(gridPos.X , gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				// The old visual is destroyed before the factory runs, because afterwards
				// cell.Chip refers to the new chip and the old GameObject would no longer be
				// reachable from the cell and would stay in the scene. An empty cell or a chip
				// without a visual skips the destroy.
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					Object.Destroy( cell.Chip.GameObject );
				}
				// Logic comes before visual: CreateVisualChip reads cell.Chip, which refers to the
				// new chip only after the factory call.
				LogicFactory.CreateChipNormalOfColor( color, cell );
				VisualFactory.CreateVisualChip( cell.Chip , false);
			}
		}
		public static void CheatCreateBomb( ChipColor color, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateBonusBombInCell( cell, color );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		/// <summary>
		/// Builds its chip through CreateChipArrow, the same model type that
		/// CheatCreateNextColorIceCream passes to GetNextColorOf.
		/// </summary>
		public static void CheatCreateIceCream( ChipColor color, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipArrow( cell, color );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		/// <summary>
		/// Builds its chip through CreateChipPetard, matching the ChipModelPetard type used by
		/// CheatCreateNextColorOwl.
		/// </summary>
		public static void CheatCreateOwl( ChipColor color, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipPetard( color, cell );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		public static void CheatCreateBlast( ChipColor color, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateBonusBlastInCell( cell, color );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}

		public static void CheatCreateCross( ChipColor color, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateBonusCrossInCell( cell, color );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		/// <summary>
		/// Colorless variant: the accumulated bomb factory takes only the cell.
		/// </summary>
		public static void CheatCreateAccumulatedBomb( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateBonusAccumulatedBombInCell( cell );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		/// <summary>
		/// Cycles cookie levels 1 to 3: a cell whose top model is not a cookie reads as level 0 and
		/// becomes 1, and level 3 wraps back to 1.
		/// </summary>
		public static void CheatCreateNextLevelCookie( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateCookie( GetNextLevelOf<ChipModelCookie>( gridPos, 1, 3 ), gridPos );
			}
		}
		public static void CheatCreateCookie( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipCookie( cell , level);
				VisualFactory.CreateVisualChip( cell.Chip , false);
			}
		}

		/// <summary>
		/// Licorice and static licorice both cycle through levels 1 and 2 only.
		/// </summary>
		public static void CheatCreateNextLevelLicorice( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				CheatCreateLicorice( GetNextLevelOf<ChipModelLicorice>(gridPos , 1, 2), gridPos );
			}
		}
		public static void CheatCreateLicorice( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists(gridPos.X , gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipLicorice( cell, level );
				VisualFactory.CreateVisualChip( cell.Chip , false);
			}
		}
		public static void CheatCreateNextLevelLicoriceStatic( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				CheatCreateLicoriceStatic( GetNextLevelOf<ChipModelLicoriceStatic>(gridPos , 1, 2), gridPos );
			}
		}
		public static void CheatCreateLicoriceStatic( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipLicoriceStatic( cell, level );
				VisualFactory.CreateVisualChip( cell.Chip , false);
			}
		}
		/// <summary>
		/// Computes its own cycle over levels 1 to 5 instead of using GetNextLevelOf: an add-moves
		/// chip at level 5 gives 6, which wraps to 1, and any other top model gives 0 + 1 = 1.
		/// </summary>
		public static void CheatCreateNextLevelAddMoves( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				int level = 0;
				if ( cell.Chip.TopModel is ChipModelAddMoves ) {
					level = ( cell.Chip.TopModel as ChipModelAddMoves ).Level;
				}
				int nextLevel = level + 1;
				if ( nextLevel > 5 ) {
					nextLevel = 1;
				}
				if ( nextLevel < 1 ) {
					nextLevel = 1;
				}
				CheatCreateAddMoves( nextLevel, gridPos );
			}
		}
		public static void CheatCreateAddMoves( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipAddMoves( level, cell );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		/// <summary>
		/// Chocolate cycles levels 1 to 5, and honey, below, cycles 1 to 6.
		/// </summary>
		public static void CheatCreateNextLevelChocolate( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateChocolate( GetNextLevelOf<ChipModelChocolate>( gridPos, 1, 5 ), gridPos );
			}
		}
		public static void CheatCreateChocolate( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipChocolate( cell, level );
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}
		public static void CheatCreateNextLevelHoney( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateHoney( GetNextLevelOf<ChipModelHoney>( gridPos, 1, 6 ), gridPos );
			}
		}
		/// <summary>
		/// Honey is a layer, not a replacement: an existing honey top model only has its level
		/// changed, otherwise a new honey model is stacked on the existing chip and only that
		/// model's visual is created, so the chip's own GameObject stays in place.
		/// </summary>
		public static void CheatCreateHoney( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip.TopModel is ChipModelHoney ) {
					( cell.Chip.TopModel as ChipModelHoney ).CheatSetLevel( level );
					// Returning here keeps a second honey model from being stacked on the first.
					return;
				}
				ChipModelHoney newModel = new ChipModelHoney( cell.Chip, level );
				cell.Chip.AddModel( newModel );
				VisualFactory.CreateVisualForChipModel( cell.Chip, newModel, false );
			}
		}
		public static void CheatCreateNextLevelBlock( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateBlock( GetNextLevelOf<ChipModelBlock>( gridPos, 1, 2 ), gridPos );
			}
		}
		/// <summary>
		/// Same layer-or-relevel logic as CheatCreateHoney, applied to block models; CheatCreateGum
		/// below does the same for gum.
		/// </summary>
		public static void CheatCreateBlock( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip.TopModel is ChipModelBlock ) {
					( cell.Chip.TopModel as ChipModelBlock ).CheatSetLevel( level );
					return;
				}
				ChipModelBlock newModel = new ChipModelBlock( cell.Chip, level );
				cell.Chip.AddModel( newModel );
				VisualFactory.CreateVisualForChipModel( cell.Chip, newModel, false );
			}
		}
		public static void CheatCreateNextLevelGum( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateGum( GetNextLevelOf<ChipModelGum>( gridPos, 1, 2 ), gridPos );
			}
		}
		public static void CheatCreateGum( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip.TopModel is ChipModelGum ) {
					( cell.Chip.TopModel as ChipModelGum ).CheatSetLevel( level );
					return;
				}
				ChipModelGum newModel = new ChipModelGum( cell.Chip, level );
				cell.Chip.AddModel( newModel );
				VisualFactory.CreateVisualForChipModel( cell.Chip, newModel, false );
			}
		}
		public static bool IsBeeLevelTask()
		{
			// The short-circuit keeps GetLevelTasksData from being called while no level structure
			// is loaded, and the result is then false.
			return M3Core.Instance.LevelStructure != null && M3Core.Instance.LevelStructure.GetLevelTasksData().ContainsType(LevelTaskType.RELEASE_INGRIDIENT);
		}
		public static bool IsPenguinLevelTask()
		{
			return M3Core.Instance.LevelStructure != null && M3Core.Instance.LevelStructure.GetLevelTasksData().ContainsType(LevelTaskType.LOWER_INGRIDIENT);
		}
		public static bool IsJamLevelTask()
		{
			return M3Core.Instance.LevelStructure != null && M3Core.Instance.LevelStructure.GetLevelTasksData().ContainsType(LevelTaskType.SPREAD_JAM);
		}
		public static bool IsGumJarLevelTask()
		{
			return M3Core.Instance.LevelStructure != null &&M3Core.Instance.LevelStructure.GetLevelTasksData().ContainsType(LevelTaskType.RELEASE_GUMJAR);
		}
		public static bool IsIceCreamLevelTask()
		{
			return M3Core.Instance.LevelStructure != null && M3Core.Instance.LevelStructure.GetLevelTasksData().ContainsType(LevelTaskType.REMOVE_ARROW);
		}
		/// <summary>
		/// Adds a bee ingredient chip when the cell has none and counts it toward the
		/// release-ingredient task. It then cycles the honey layer in every case, so a second call
		/// on a bee cell only raises the honey level.
		/// </summary>
		public static void CheatCreateBee( IPoint gridPos)
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if (cell.Chip == null || !cell.Chip.Properties.HasIngredientBee )
				{
					if (  cell.Chip != null && cell.Chip.GameObject != null ) {
						UnityEngine.Object.Destroy( cell.Chip.GameObject );
					}
					LogicFactory.CreateIngredientBee(cell);
					VisualFactory.CreateVisualChip( cell.Chip , false);
					// The task is not changed directly: a logic process is given the task and the
					// amount 1 and is run by the process manager.
					LevelTaskProgressBase releaseTask = M3Core.Instance.LevelTasksProgress.GetTask<LevelTaskProgress_ReleaseIngredient>();
					M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(releaseTask 
						, 1) ); 
				}
				CheatCreateNextLevelHoney(gridPos);
			}
		}
		/// <summary>
		/// Penguin counterpart of CheatCreateBee: it reports to the lower-ingredient task and adds
		/// no honey.
		/// </summary>
		public static void CheatCreatePenguin( IPoint gridPos)
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if (cell.Chip == null || cell.Chip.Properties.HasIngredientPenguin == false )
				{
					if (  cell.Chip != null && cell.Chip.GameObject != null ) {
						UnityEngine.Object.Destroy( cell.Chip.GameObject );
					}
					LogicFactory.CreateChipIngredient(cell);
					VisualFactory.CreateVisualChip( cell.Chip , false);
					LevelTaskProgressBase releaseTask = M3Core.Instance.LevelTasksProgress.GetTask<LevelTaskProgress_LowerIngredient>();
					M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(releaseTask 
						, 1) ); 
				}
			}
		}
		public static void CheatCreatePenguinOut( IPoint gridPos)
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ))
			{
				// Toggling the exit is left entirely to LowerIngredientManager; this method only
				// checks that the cell exists.
				M3Core.Instance.LowerIngredientManager.CheatToggleExit(gridPos);
			}
		}
		public static void CheatCreateJar( IPoint gridPos)
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				// Six candidate contents are shuffled with the core's Random, and the first three
				// give three distinct types, so the choice depends on that generator's state.
				List<JarGenerateType> randoms = new List<JarGenerateType>
				{
					JarGenerateType.COOKIE, JarGenerateType.LICORICE, JarGenerateType.BOMB_BONUS, JarGenerateType.CROSS_BONUS, JarGenerateType.BLAST_BONUS, JarGenerateType.BIRD_BONUS
				};
				Utils.RandomUtils.Shuffle( randoms, M3Core.Instance.Random );
				LogicFactory.CreateJarChipInCell(new List<JarGenerateType>{randoms[0],randoms[1],randoms[2]}, M3Core.Instance.Grid ,cell);
				VisualFactory.CreateVisualChip( cell.Chip , false);
			}
		}
		/// <summary>
		/// Toggles jam at the position: it creates and shows a jam when none exists, otherwise it
		/// removes the jam from the manager and destroys its GameObject. Neither branch touches the
		/// cell's chip.
		/// </summary>
		public static void CheatCreateTunerJam( IPoint gridPos)
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				if ( M3Core.Instance.JamManager.JamExists(gridPos) == false )
				{
					VisualFactory.CreateVisualTunerJam( M3Core.Instance.JamManager.CreateJam(gridPos)  , true );
				}
				else
				{
					Object.Destroy(M3Core.Instance.JamManager.CheatRemoveJam(gridPos).GameObject);
				}
			}
		}
		public static void CheatCreateNextLevelGumJar( IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y ) ) {
				CheatCreateGumJar( GetNextLevelOf<ChipModelGumJar>(gridPos, 1, 5), gridPos );
			}
		}
		/// <summary>
		/// Re-levels an existing gum jar in place; otherwise it replaces the chip like the other
		/// creators. Because cell.Chip is null-checked, an empty cell is also valid here.
		/// </summary>
		public static void CheatCreateGumJar( int level, IPoint gridPos )
		{
			if ( M3Core.Instance.Grid.CellExists( gridPos.X, gridPos.Y )) {
				Cell cell = M3Core.Instance.Grid.GetCell( gridPos.X, gridPos.Y );
				if ( cell.Chip != null && cell.Chip.TopModel is ChipModelGumJar ) {
					( cell.Chip.TopModel as ChipModelGumJar ).CheatSetLevel( level );
					return;
				}
				if ( cell.Chip != null && cell.Chip.GameObject != null ) {
					UnityEngine.Object.Destroy( cell.Chip.GameObject );
				}
				LogicFactory.CreateChipGumJar( cell , level);
				VisualFactory.CreateVisualChip( cell.Chip, false );
			}
		}

		/// <summary>	Gets the next color of. </summary>
		/// <typeparam name="T">	Generic type parameter. </typeparam>
		/// <param name="pos">  	The position. </param>
		/// <returns>	The next color of. </returns>
		private static ChipColor GetNextColorOf<T>(IPoint pos ) 
		{
			// GetCellSafe lets an off-grid position give null and the default color, since the
			// NextColor callers do not check CellExists first.
			Cell cell = M3Core.Instance.Grid.GetCellSafe(pos.X , pos.Y );
			var newColor = ChipColor.BLUE;
			if ( cell != null && cell.Chip != null )
			{
				int currentColorValue = cell.Chip.GetMatchingValue();
				// Only a chip whose top model is already T advances; any other chip keeps its
				// current value, so the first call converts it to T without changing the value.
				if ( cell.Chip.TopModel is T)
				{
					currentColorValue += 1;
				}
				// Valid values run from 0 to 6: a T chip at 6 becomes 7 and wraps to 0, and any
				// negative value is clamped to 0.
				if ( currentColorValue > 6 )
					currentColorValue = 0;
				if ( currentColorValue < 0 )
					currentColorValue = 0;
				newColor = (ChipColor) currentColorValue;
			}
			return newColor;
		}

		/// <summary>	Gets the level of. </summary>
		/// <typeparam name="T">	Generic type parameter. </typeparam>
		/// <param name="pos">  	The position. </param>
		/// <returns>	The level of. </returns>
		private static int GetLevelOf<T>( IPoint pos) where  T : ChipModelMultiLevelBase 
		{
			Cell cell = M3Core.Instance.Grid.GetCellSafe(pos.X , pos.Y );
			int level = 0;
			if ( cell != null && cell.Chip != null)
			{
				// Any other top model, a missing chip or an off-grid position gives 0, which
				// GetNextLevelOf turns into its minimum.
				if (cell.Chip.TopModel is T)
					level = ( cell.Chip.TopModel as T ).Level;
			}
			return level;
		}

		/// <summary>	Gets the next level of. </summary>
		/// <typeparam name="T">	Generic type parameter. </typeparam>
		/// <param name="pos">  	The position. </param>
		/// <param name="min">  	The minimum. </param>
		/// <param name="max">  	The maximum. </param>
		/// <returns>	The next level of. </returns>
		private static int GetNextLevelOf<T>(IPoint pos ,int min , int max) where  T : ChipModelMultiLevelBase  
		{
			// With min 1 and max 2: level 0 gives 1, level 1 gives 2, and level 2 gives 3, which
			// exceeds max and becomes 1.
			int level = GetLevelOf<T>( pos);
			int nextLevel = level + 1;
			if ( nextLevel > max )
			{
				nextLevel = min;
			}
			if ( nextLevel < min )
			{
				nextLevel = min;
			}
			return nextLevel;
		}


		public static void CheatCreateNextColorNormalChip( IPoint gridPos)
		{
			CheatCreateChip(GetNextColorOf<ChipModelColor>(gridPos), gridPos );
		}

		public static void CheatCreateNextColorBombChip( IPoint gridPos)
		{
			CheatCreateBomb( GetNextColorOf<ChipModelBonusBomb>(gridPos), gridPos );
		}

		public static void CheatCreateNextColorBlastChip( IPoint gridPos)
		{
			CheatCreateBlast(GetNextColorOf<ChipModelBonusBlast>(gridPos), gridPos );
		}

		public static void CheatCreateNextColorCrossChip( IPoint gridPos)
		{
			CheatCreateCross( GetNextColorOf<ChipModelBonusCross>(gridPos), gridPos );
		}

		public static void CheatCreateNextColorIceCream(IPoint gridPos)
		{
			CheatCreateIceCream(GetNextColorOf<ChipModelArrow>(gridPos) , gridPos );
		}
		public static void CheatCreateNextColorOwl(IPoint gridPos)
		{
			CheatCreateOwl(GetNextColorOf<ChipModelPetard>(gridPos) , gridPos );
		}

		public static void CheatReshuffle() 
		{
			// The reshuffle is queued as a logic process under the process manager rather than run
			// inline.
			M3Core.Instance.ProcessManager.StartLogicProcess( new Reshuffle_LogicProcess() );
		}
		public static void ValidateChipPosition()
		{
			// Converts each chip's visual world position back to a grid point and compares it with
			// the logic position. Every chip needs a GameObject here, because its transform is
			// read unconditionally.
			List<Chip> invalidPositions = M3Core.Instance.Grid.GetChipsByFunc(ch => ch.Pos != Match3Utils.WorldToGrid(ch.GameObject.transform.position));
			foreach (var chip in invalidPositions )
			{
				Debug.LogError("Visual and Logic position differs! LOGIC: " + chip.Pos + " VIS: " + chip.GameObject.transform.position);
			}
		}

		public static void ValidateChipHasNoStates()
		{
			// Any of these five transient states on a chip while the board should be stable is
			// logged, with one error per chip.
			var chipsWithStates =  M3Core.Instance.Grid.GetChipsByFunc(ch => ch.States.Borning.Exists() || ch.States.Falling.Exists() || ch.States.Freezed.Exists() ||
				ch.States.ProtectedFromHit.Exists() || ch.States.Swaping.Exists());
			foreach (var chip in chipsWithStates)
			{
				Debug.LogError("Chip cant have state on stable " + chip.Pos);
			}
		}
	}
}
