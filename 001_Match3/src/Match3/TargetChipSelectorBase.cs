/*
 * Supplies the parts subclasses use to pick a target chip: predicates over chip properties and
 * board managers, combinators that AND, OR or negate them, and sorters that order candidate lists.
 * Initialize fills _filters from GetFiltersForTask as an ordered list of TargetSelector entries.
 * Each TargetSelector scans the grid with its predicate, excluding frozen chips, then sorts the
 * matches and returns the cell of the first one. The comparers order chips by a model's level or
 * timer and throw when a chip lacks that model, so each sorter must be paired with a filter that
 * guarantees the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Match3
{
    public abstract class TargetChipSelectorBase
    {
        /// <summary>
        /// Ordered by priority; it is null before Initialize, or when a subclass returns null, and
        /// callers must handle that.
        /// </summary>
        protected List<TargetSelector> _filters;

        /// <summary>
        /// One comparer instance per model type, reused by every sort this selector does.
        /// </summary>
        private ChipModelLevelComparerDescending<ChipModelStone> _stoneLevelComparer = new ChipModelLevelComparerDescending<ChipModelStone>();

        private ChipModelLevelComparerDescending<ChipModelMultiLevelGlass> _glassLevelComparer =
            new ChipModelLevelComparerDescending<ChipModelMultiLevelGlass>();

        private ChipModelLevelComparerDescending<ChipModelBlock> _blockLevelComparer = new ChipModelLevelComparerDescending<ChipModelBlock>();

        private ChipModelLevelComparerDescending<ChipModelGum> _gumLevelComparer = new ChipModelLevelComparerDescending<ChipModelGum>();

        private ChipModelLevelComparerDescending<ChipModelMetalSpiderWeb> _metalSpiderWebComparer =
            new ChipModelLevelComparerDescending<ChipModelMetalSpiderWeb>();

        private ChipModelAddMoveLevelComparerDescending _addMoveLevelComparer = new ChipModelAddMoveLevelComparerDescending();

        private ChipModelTimebombComparer _timeBombComparer = new ChipModelTimebombComparer();

        /// <summary>
        /// Called once through Initialize; a null result leaves _filters null.
        /// </summary>
        protected abstract List<TargetSelector> GetFiltersForTask();

        protected virtual void Initialize()
        {
            _filters = GetFiltersForTask();
        }

        /// <summary>
        /// True for an empty cell, or for one whose chip is not a penguin ingredient.
        /// </summary>
        protected bool randomCell(Cell cell)
        {
            return cell.Chip == null || !cell.Chip.Properties.HasIngredientPenguin;
        }

        /// <summary>
        /// A logical AND that stops at the first failing predicate; given no predicates, it accepts
        /// every chip.
        /// </summary>
        protected Func<Chip, bool> AggregateConditions(params Func<Chip, bool>[] filters)
        {
            return (chip) =>
            {
                foreach (var filter in filters)
                {
                    if (filter(chip) == false)
                        return false;
                }

                return true;
            };
        }


        protected Func<Chip, bool> InvertCondition(Func<Chip, bool> filter)
        {
            return chip => !filter(chip);
        }

        /// <summary>
        /// A logical OR that stops at the first passing predicate; given no predicates, it rejects
        /// every chip.
        /// </summary>
        private Func<Chip, bool> AnyFromConditions(params Func<Chip, bool>[] filters)
        {
            return (chip) =>
            {
                foreach (var filter in filters)
                {
                    if (filter(chip))
                        return true;
                }

                return false;
            };
        }

        /// <summary>
        /// Runs every sorter on the same list in the given order. List.Sort is not stable, so a
        /// later sort does not keep ties in the order an earlier one left.
        /// </summary>
        protected Action<List<Chip>> AggregateSorters(params Action<List<Chip>>[] sorters)
        {
            return (chips) =>
            {
                foreach (var sorter in sorters)
                {
                    sorter(chips);
                }
            };
        }


        /// <summary>
        /// Draws from the core's shared random source, so the pick depends on that generator's
        /// current state.
        /// </summary>
        protected void Shuffle(List<Chip> list)
        {
            list.Shuffle(M3Core.Instance.Random);
        }

        /// <summary>
        /// The comparer throws if any chip in the list lacks a stone model, so the paired filter
        /// must admit only stone chips; the same holds for each level and timer sorter below.
        /// </summary>
        protected void OrderByDescendingStoneLevel(List<Chip> list)
        {
            list.Sort(_stoneLevelComparer);
        }

        protected void OrderByDescendingAddmoveLevel(List<Chip> list)
        {
            list.Sort(_addMoveLevelComparer);
        }

        protected void OrderByDescendingGlassLevel(List<Chip> list)
        {
            list.Sort(_glassLevelComparer);
        }

        protected void OrderByDescendingBlockLevel(List<Chip> list)
        {
            list.Sort(_blockLevelComparer);
        }

        protected void OrderByDescendingGumLevel(List<Chip> list)
        {
            list.Sort(_gumLevelComparer);
        }

        protected void OrderByDescendingMetalSpiderLevel(List<Chip> list)
        {
            list.Sort(_metalSpiderWebComparer);
        }

        /// <summary>
        /// Smallest timer first.
        /// </summary>
        protected void OrderByTimebombTimer(List<Chip> list)
        {
            list.Sort(_timeBombComparer);
        }

        /// <summary>
        /// True when the chip sits where BornManager reports a born cell, or at either the in or
        /// the out point of a teleport.
        /// </summary>
        protected bool locksDrop(Chip chip)
        {
            if (M3Core.Instance.BornManager.IsBorn(chip.Pos.X, chip.Pos.Y))
                return true;
            if (M3Core.Instance.TeleportManager.GetTeleportByOutPoint(chip.Pos) != null)
                return true;
            if (M3Core.Instance.TeleportManager.GetTeleportByInPoint(chip.Pos) != null)
                return true;

            return false;
        }

        protected bool isAnySpiderWeb(Chip chip)
        {
            return isSimpleSpiderWeb(chip) || isMetalSpiderWeb(chip);
        }

        protected bool isSimpleSpiderWeb(Chip chip)
        {
            return chip.Properties.HasSimpleSpiderWeb;
        }

        protected bool isMetalSpiderWeb(Chip chip)
        {
            return chip.Properties.HasMetalSpiderWeb;
        }

        /// <summary>
        /// Checks only the tuner tile, whether or not an undertile lies below it.
        /// </summary>
        protected bool hasTile(Chip chip)
        {
            return M3Core.Instance.TileManager.TunerTileExists(chip.Pos.X, chip.Pos.Y);
        }

        /// <summary>
        /// Needs both a tuner tile and an undertile at the chip's position.
        /// </summary>
        protected bool hasTileAboveUndertile(Chip chip)
        {
            return M3Core.Instance.TileManager.TunerTileExists(chip.Pos.X, chip.Pos.Y) &&
                   M3Core.Instance.TileManager.UndertileExists(chip.Pos.X, chip.Pos.Y);
        }

        protected bool hasJam(Chip chip)
        {
            return M3Core.Instance.JamManager.JamExists(chip.Pos);
        }

        /// <summary>
        /// Also rejects undestroyable chips, so it is more than the negation of hasJam.
        /// </summary>
        protected bool hasNoJam(Chip chip)
        {
            return M3Core.Instance.JamManager.JamExists(chip.Pos) == false && chip.IsUndestroyable() == false;
        }

        protected bool hasAnyBlocker(Chip chip)
        {
            return chip.HasAnyBlocker();
        }

        protected bool hasNoBlocker(Chip chip)
        {
            return hasAnyBlocker(chip) == false;
        }

        /// <summary>
        /// Counts only chocolate, honey, block, static licorice and dough.
        /// </summary>
        protected bool hasAnyStaticBlocker(Chip chip)
        {
            return
                isChocolate(chip) ||
                isHoney(chip) ||
                isBlock(chip) ||
                isLicoriceStatic(chip) ||
                isDough(chip);
        }

        protected bool hasNoStaticBlocker(Chip chip)
        {
            return hasAnyStaticBlocker(chip) == false;
        }

        /// <summary>
        /// Level one is a wax tuner that WaxManager holds at the position; level two is the chip's
        /// own wax property.
        /// </summary>
        protected bool isWax(Chip chip)
        {
            return isWax_level1(chip) || isWax_level2(chip);
        }

        protected bool isWax_level1(Chip chip)
        {
            return M3Core.Instance.OnGridStableManagers.WaxManager.TunerExists(chip.Pos);
        }

        protected bool isWax_level2(Chip chip)
        {
            return chip.Properties.HasWax;
        }

        /// <summary>
        /// Excludes what isAny rejects, plus accumulated bombs and jars.
        /// </summary>
        protected bool isAnyExceptUntouchable(Chip chip)
        {
            return isAny(chip) && isAccumulatedBomb(chip) == false && isJar(chip) == false;
        }

        /// <summary>
        /// Virtual so that subclasses can change what counts as any chip; the base version rejects
        /// only penguin ingredients.
        /// </summary>
        protected virtual bool isAny(Chip chip)
        {
            return chip.Properties.HasIngredientPenguin == false;
        }

        protected bool isJar(Chip chip)
        {
            return chip.Properties.IsJar;
        }

        protected bool isAccumulatedBomb(Chip chip)
        {
            return chip.Properties.BonusType == BonusType.ACCUMULATED_BOMB;
        }

        protected bool isNotAccumulatedBomb(Chip chip)
        {
            return isAccumulatedBomb(chip) == false;
        }

        protected bool isTimeBomb(Chip chip)
        {
            return chip.Properties.IsTimeBomb;
        }

        protected bool IsMultiLevelGlass(Chip chip)
        {
            return chip.Properties.HasMultiLevelGlass;
        }

        protected bool isStone(Chip chip)
        {
            return chip.Properties.IsStone;
        }

        protected bool isCogwheel(Chip chip)
        {
            return chip.Properties.HasCogWheel;
        }

        protected bool isAddMove(Chip chip)
        {
            return chip.Properties.HasAddMoves;
        }

        protected bool isGlass(Chip chip)
        {
            return chip.Properties.HasGlass;
        }

        protected bool isBlock(Chip chip)
        {
            return chip.Properties.HasBlock;
        }

        protected bool isGum(Chip chip)
        {
            return chip.Properties.HasGum;
        }

        protected bool isGumJar(Chip chip)
        {
            return chip.Properties.HasGumJar;
        }

        protected bool isBlack(Chip chip)
        {
            return chip.Properties.IsBlack;
        }

        protected bool isLicorice(Chip chip)
        {
            return chip.Properties.IsLicorice;
        }

        protected bool isHoney(Chip chip)
        {
            return chip.Properties.HasHoney;
        }

        protected bool isDough(Chip chip)
        {
            return chip.Properties.HasDough;
        }

        protected bool isPetard(Chip chip)
        {
            return chip.Properties.HasPetard;
        }

        protected bool isChocolate(Chip chip)
        {
            return chip.Properties.IsChocolate;
        }

        protected bool isLicoriceStatic(Chip chip)
        {
            return chip.Properties.IsLicoriceStatic;
        }

        protected bool isCookie(Chip chip)
        {
            return chip.Properties.HasCookie;
        }

        protected bool isArrow(Chip chip)
        {
            return chip.Properties.HasArrow;
        }

        /// <summary>
        /// True when the cell above holds a penguin, or when the chip's position is a teleport out
        /// point whose in cell holds one.
        /// </summary>
        protected bool isUnderPenguin(Chip chip)
        {
            Cell top = M3Core.Instance.Grid.GetNeighbourCell(chip.Pos, Direction.TOP);
            if (top != null && top.Chip != null && isPenguin(top.Chip))
            {
                return true;
            }

            TunerTeleportBase switchTeleport = M3Core.Instance.TeleportManager.GetTeleportByOutPoint(chip.Pos);
            if (switchTeleport != null)
            {
                Cell inCell = M3Core.Instance.Grid.GetCell(switchTeleport.In.X, switchTeleport.In.Y);
                if (inCell.Chip != null && isPenguin(inCell.Chip))
                {
                    return true;
                }
            }

            return false;
        }

        protected bool isUnderPenguinWithoutWallOrWithLevelOneWall(Chip chip)
        {
            if (isUnderPenguin(chip) == false)
                return false;

            // Reads the wall between the chip and the cell at Y - 1: a wall of level 2 rejects the
            // chip, and level 0 or 1 lets it pass.
            return M3Core.Instance.WallManager.GetWallLevelBetweenCells(chip.Pos, new IPoint(chip.Pos.X, chip.Pos.Y - 1)) <= 1;
        }

        protected bool isPenguin(Chip chip)
        {
            return chip.Properties.HasIngredientPenguin;
        }

        protected bool isPenguinExit(Chip chip)
        {
            return M3Core.Instance.LowerIngredientManager.IngredientExitExists(chip.Pos);
        }

        protected bool isSimpleColorChip(Chip chip)
        {
            return chip.Properties.IsSimpleColorChip;
        }

        protected bool isSpecialTarget(Chip chip)
        {
            return M3Core.Instance.LevelStructure.IsOwlSpecialTarget(chip.Pos.X, chip.Pos.Y);
        }

        /// <summary>
        /// Matches exact runtime types, so derived model types need their own entry. A chip with no
        /// models passes.
        /// </summary>
        protected bool haveOnlyModels(Chip chip, params Type[] modelsTypes)
        {
            foreach (var curModel in chip.Models)
            {
                if (modelsTypes.Any((a) => curModel.GetType() == a) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True if any model of type T has level 1, whatever other models the chip has.
        /// </summary>
        protected bool haveLevelOneModel<T>(Chip chip) where T : ChipModelMultiLevelBase
        {
            return chip.Models.Any((curModel) => curModel is T && (curModel as T).Level == 1);
        }

        protected bool isBee(Chip chip)
        {
            return chip.Properties.HasIngredientBee;
        }

        /// <summary>
        /// The chip must be made only of bee and honey models, with a level-one honey; a bee with
        /// no honey fails the level check.
        /// </summary>
        protected bool isBeeWithLevelOneHoney(Chip chip)
        {
            if (isBee(chip) == false)
                return false;

            return haveOnlyModels(chip, typeof(ChipModelIngredientBee), typeof(ChipModelHoney)) &&
                   haveLevelOneModel<ChipModelHoney>(chip);
        }

        /// <summary>
        /// A model that is not multi-level fails, and so does a level-one model that is
        /// undestroyable.
        /// </summary>
        protected bool isMultiLevelModelLevelOne(ChipModelBase model)
        {
            ChipModelMultiLevelBase multiModel = model as ChipModelMultiLevelBase;

            if (multiModel == null)
                return false;

            return multiModel.Level == 1 && multiModel.IsUndestroyable() == false;
        }

        protected bool isSingleMultiLevelModelLevelOne(Chip chip)
        {
            // A chip with two or more models is rejected before its top model is checked.
            if (chip.Models.Count > 1)
                return false;

            return isMultiLevelModelLevelOne(chip.TopModel);
        }

        protected bool isSingleMultiLevelModelLevelOneWithAdditionalModel(Chip chip)
        {
            // Allows at most two models, exactly one of them a destroyable level-one multi-level
            // model. A level-one model next to a non-multi-level one passes, two level-one models
            // fail, and none fails.
            if (chip.Models.Count > 2)
                return false;

            var foundMultiLevelModelLevelOne = false;
            foreach (var model in chip.Models)
            {
                if (isMultiLevelModelLevelOne(model))
                {
                    if (foundMultiLevelModelLevelOne)
                        return false;

                    foundMultiLevelModelLevelOne = true;
                }
            }

            return foundMultiLevelModelLevelOne;
        }

        protected bool isDonutBox(Chip chip)
        {
            // Gives false rather than throwing when the chip has no top model.
            return chip.TopModel != null && chip.TopModel is ChipModelDonutBox;
        }
    }

    /// <summary>
    /// Pairs a named predicate with an optional sorter, and resolves them against the current grid
    /// into one target cell.
    /// </summary>
    public class TargetSelector
    {
        private readonly Func<Chip, bool> _filter;
        private readonly Action<List<Chip>> _sorter;
        /// <summary>
        /// A label only; GetTarget does not read it.
        /// </summary>
        public readonly string name;

        public TargetSelector(string name, Func<Chip, bool> filter, Action<List<Chip>> sorter = null)
        {
            // Frozen chips are rejected before the given predicate runs, so predicates never see
            // them.
            _filter = chip => chip.States.Freezed.Exists() == false && filter(chip);
            _sorter = sorter;
            this.name = name;
        }

        /// <summary>
        /// additionalFilter narrows the matches further and may be null. With no match the result
        /// is null; otherwise the list is sorted and the first chip's cell is returned, so with
        /// Shuffle the result is a random match.
        /// </summary>
        public Cell GetTarget(Func<Chip, bool> additionalFilter)
        {
            var chips = M3Core.Instance.Grid.GetChipsByFunc(_filter).Where((a) => additionalFilter == null || additionalFilter(a))
                .ToList();
            if (chips.Count == 0)
                return null;

            if (_sorter != null)
                _sorter(chips);

            // The cell is fetched from the grid again by the chip's position.
            return M3Core.Instance.Grid.GetCell(chips[0].Pos.X, chips[0].Pos.Y);
        }
    }

    /// <summary>
    /// Orders chips by the level of their first T model, highest first: levels 3 and 1 give -1, so
    /// the level-3 chip sorts ahead. Throws when either chip is null or has no T model.
    /// </summary>
    public class ChipModelLevelComparerDescending<T> : IComparer<Chip> where T : ChipModelMultiLevelBase
    {
        public int Compare(Chip x, Chip y)
        {
            if (x == null)
                throw new Exception("ChipModelLevelComparerDescending x is null");
            if (y == null)
                throw new Exception("ChipModelLevelComparerDescending x is null");

            var modelX = x.Models.FirstOrDefault((m) => m is T);
            var modelY = y.Models.FirstOrDefault((m) => m is T);
            if (modelX == null)
                throw new Exception("ChipModelLevelComparerDescending x doesn't have multilevel");
            if (modelY == null)
                throw new Exception("ChipModelLevelComparerDescending y doesn't have multilevel");

            var multiLevelModelA = modelX as T;
            var multiLevelModelB = modelY as T;

            if (multiLevelModelA.Level == multiLevelModelB.Level)
                return 0;
            if (multiLevelModelA.Level > multiLevelModelB.Level)
                return -1;
            return 1;
        }
    }

    /// <summary>
    /// Orders chips by time-bomb timer, lowest first: timers 2 and 5 give -1, so the timer-2 chip
    /// leads. Throws when either chip is null or has no time-bomb model.
    /// </summary>
    public class ChipModelTimebombComparer : IComparer<Chip>
    {
        public int Compare(Chip x, Chip y)
        {
            if (x == null)
                throw new Exception("ChipModelTimebombComparer x is null");
            if (y == null)
                throw new Exception("ChipModelTimebombComparer x is null");

            var modelX = x.Models.FirstOrDefault((m) => m is ChipModelTimeBomb);
            var modelY = y.Models.FirstOrDefault((m) => m is ChipModelTimeBomb);
            if (modelX == null)
                throw new Exception("ChipModelTimebombComparer x doesn't have ChipModelTimeBomb");
            if (modelY == null)
                throw new Exception("ChipModelTimebombComparer y doesn't have ChipModelTimeBomb");

            var bombModelX = modelX as ChipModelTimeBomb;
            var bombModelY = modelY as ChipModelTimeBomb;

            if (bombModelX.Timer == bombModelY.Timer)
                return 0;
            if (bombModelX.Timer > bombModelY.Timer)
                return 1;
            return -1;
        }
    }

    /// <summary>
    /// Orders chips by the level of their first add-moves model, highest first; equal levels give
    /// 0. Throws when either chip is null or lacks that model.
    /// </summary>
    public class ChipModelAddMoveLevelComparerDescending : IComparer<Chip>
    {
        public int Compare(Chip x, Chip y)
        {
            if (x == null)
                throw new Exception("ChipModelAddMoveLevelComparer x is null");
            if (y == null)
                throw new Exception("ChipModelAddMoveLevelComparer x is null");

            var modelX = x.Models.FirstOrDefault((m) => m is ChipModelAddMoves);
            var modelY = y.Models.FirstOrDefault((m) => m is ChipModelAddMoves);
            if (modelX == null)
                throw new Exception("ChipModelAddMoveLevelComparer x doesn't have ChipModelAddMoves");
            if (modelY == null)
                throw new Exception("ChipModelAddMoveLevelComparer y doesn't have ChipModelAddMoves");

            var addMoveModelX = modelX as ChipModelAddMoves;
            var addMoveModelY = modelY as ChipModelAddMoves;

            if (addMoveModelX.Level == addMoveModelY.Level)
                return 0;
            if (addMoveModelX.Level > addMoveModelY.Level)
                return -1;
            return 1;
        }
    }
}
