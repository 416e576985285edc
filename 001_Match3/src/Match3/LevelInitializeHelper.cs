/*
 * Builds the runtime board of a match-3 level from an ILevelStructure: cells, spawn points
 * (borns), teleports, walls, chips, ingredient exits, jam, blankets, wax and jar spawners. Each
 * Initialize method walks grid.Width × grid.Height reading level data. When
 * Constants.Instance.Match3WithVisual is set, it asks VisualFactory for the matching visual.
 * Several methods depend on earlier state: InitializeChips and InitializeWax read cells from the
 * Grid, InitializeBorns asks TeleportManager for teleport exits, and InitializeWax needs chips.
 * Chip generation mixes level-predefined chips with random ones picked by weights and min-max
 * limits, avoiding colours that would match at once.
 */
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using UnityEngine;
using Utils;

namespace Match3
{
    public static class LevelInitializeHelper
    {
        /// <summary>
        /// Returns a Width × Height array with a TunerBornCommon at each spawn cell and null
        /// elsewhere. Every existing cell in row 0 gets one unless a teleport exits into it.
        /// Without blocking holes, each column's first existing cell may also get one; with
        /// blocking holes, each cell directly below a field value of -1 does.
        /// </summary>
        public static TunerBornBase[,] InitializeBorns(Grid grid, ILevelStructure levelStructure)
        {
            var result = new TunerBornBase[grid.Width, grid.Height];

            for (int x = 0; x < grid.Width; ++x)
            {
                if (grid.CellExists(x, 0) && M3Core.Instance.TeleportManager.GetTeleportByOutPoint(new IPoint(x, 0)) == null)
                {
                    result[x, 0] = new TunerBornCommon(new IPoint(x, 0));
                }
            }
            // Without blocking holes, a column whose top rows are missing still gets a born on its
            // first existing cell.
            if (levelStructure.IsBlockingHoles() == false)
            {
                for (int i = 0; i < grid.Width; ++i)
                {
                    for (int j = 0; j < grid.Height; ++j)
                    {
                        // A born already placed in row 0 ends this column's scan, so a column
                        // never gets a second born from this pass.
                        if (result[i, j] != null)
                        {
                            break;
                        }
                        if (grid.CellExists(i, j))
                        {
                            // The scan stops at the first existing cell either way, so only that
                            // cell is considered; if a teleport exits there, the column gets no
                            // born.
                            if (M3Core.Instance.TeleportManager.GetTeleportByOutPoint(new IPoint(i, j)) != null)
                            {
                                break;
                            }
                            result[i, j] = new TunerBornCommon(new IPoint(i, j));
                            break;
                        }
                    }
                }
            }

            // With blocking holes, borns go only directly under cells whose field value is -1.
            if (levelStructure.IsBlockingHoles())
            {
                for (int i = 0; i < grid.Width; ++i)
                {
                    for (int j = 0; j < grid.Height; ++j)
                    {
                        // Example: a field value of -1 at (3,4), with an existing cell at (3,5)
                        // and no born there yet, puts a born at (3,5). The j + 1 < Height check
                        // keeps the index in range on the last row.
                        if (levelStructure.GetFieldValue(i, j) == -1 && j + 1 < grid.Height && result[i, j + 1] == null && grid.CellExists(i, j + 1))
                        {
                            result[i, j + 1] = new TunerBornCommon(new IPoint(i, j + 1));
                        }
                    }
                }
            }

            // Visuals are created in one pass after all placement rules have run; each non-null
            // entry gets one.
            foreach (var item in result)
            {
                if (item != null && Utils.Constants.Instance.Match3WithVisual)
                {
                    VisualFactory.CreateVisualBorn(item, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a Cell only where the level's field value is positive; every other entry of the
        /// array stays null.
        /// </summary>
        public static Cell[,] InitializeCells(Grid grid, ILevelStructure levelStructure)
        {
            var result = new Cell[grid.Width, grid.Height];

            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (levelStructure.GetFieldValue(i, j) > 0)
                    {
                        result[i, j] = CreateCell(i, j);
                    }
                }
            }

            // Borders are built from the finished array, after every cell has been created.
            if (Constants.Instance.Match3WithVisual)
            {
                CellBorderManager cellBorderManager = new CellBorderManager();
                cellBorderManager.CreateBorders(result);
            }

            return result;
        }

        /// <summary>
        /// Creates the logic cell with a null second argument. With visuals on, it attaches a
        /// visual object built at (x, y). When DebugCellVisualizer is also set, it adds a
        /// DebugCellInfoVisualizer whose Root points back at this cell.
        /// </summary>
        private static Cell CreateCell(int x, int y)
        {
            Cell cell = new Cell(new IPoint(x, y), null);
            if (Constants.Instance.Match3WithVisual)
            {
                GameObject gameObject = VisualFactory.CreateVisualCell(x, y, 0);
                cell.SetGameObject(gameObject);
                if (Constants.Instance.DebugCellVisualizer)
                {
                    var cellVis = cell.GameObject.AddComponent<DebugCellInfoVisualizer>();
                    cellVis.Root = cell;
                }
            }
            return cell;
        }

        /// <summary>
        /// Fills two lookup arrays indexed by position: teleportsByIn at each teleport's entry and
        /// teleportsByOut at its exit, so a teleport can be found from either end. A later
        /// level-defined teleport at the same point overwrites an earlier one.
        /// </summary>
        public static void InitializeTeleports(Grid grid, ILevelStructure levelStructure, TunerTeleportBase[,] teleportsByIn, TunerTeleportBase[,] teleportsByOut)
        {
            List<TeleportObjectData> data = levelStructure.GetTeleportsData();

            if (data != null)
            {
                foreach (var teleportData in data)
                {
                    var teleport = new TunerTeleportCommon(teleportData.In, teleportData.Out);

                    teleportsByIn[teleport.In.X, teleport.In.Y] = teleport;
                    teleportsByOut[teleport.Out.X, teleport.Out.Y] = teleport;

                    if (Constants.Instance.Match3WithVisual)
                    {
                        VisualFactory.CreateVisualTeleportCommon(teleport);
                    }
                }
            }

            // Hole teleports are created only after the level-defined ones, because that pass
            // skips entry and exit cells already taken in these arrays.
            if (levelStructure.IsBlockingHoles() == false)
            {
                InitializeTeleportsByBlockingHoles(grid, teleportsByIn, teleportsByOut);
            }
        }

        /// <summary>
        /// In each column, links an existing cell that has a gap directly below it to the next
        /// existing cell further down. Example: cells at y 0–2 and 5, with 3–4 missing, give a
        /// teleport from (x,2) to (x,5).
        /// </summary>
        private static void InitializeTeleportsByBlockingHoles(Grid grid, TunerTeleportBase[,] teleportsByIn, TunerTeleportBase[,] teleportsByOut)
        {
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    // The j != Height - 1 check keeps j + 1 in range. The teleportsByIn[i, j] ==
                    // null check keeps a level-defined teleport from being replaced.
                    if (grid.CellExists(i, j) && j != grid.Height - 1 && grid.CellExists(i, j + 1) == false && teleportsByIn[i, j] == null)
                    {
                        var inPoint = new IPoint(i, j);

                        var outPoint = FindOutPointOfHoleTeleport(grid, inPoint);
                        if (!outPoint.IsNAN())
                        {
                            // When the exit cell already receives another teleport, no hole
                            // teleport is made, but the scan still jumps past the gap.
                            if (teleportsByOut[outPoint.X, outPoint.Y] == null)
                            {
                                var teleport = new TunerTeleport_EmptyHoles(inPoint, outPoint);
                                teleportsByIn[i, j] = teleport;
                                teleportsByOut[outPoint.X, outPoint.Y] = teleport;

                                if (Constants.Instance.Match3WithVisual)
                                {
                                    VisualFactory.CreateVisualTeleportEmptyHoles(teleport);
                                }
                            }
                            // Resumes the scan at the exit cell once the loop's ++j runs. With
                            // outPoint.Y = 5, j becomes 4 and then 5, so the missing rows between
                            // are not visited.
                            j = outPoint.Y - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans down the same column, starting one row below startPoint, and returns the first
        /// existing cell. Returns IPoint.NAN when no cell remains below, for example when
        /// startPoint is on the last row.
        /// </summary>
        public static IPoint FindOutPointOfHoleTeleport(Grid grid, IPoint startPoint)
        {
            for (int i = startPoint.Y + 1; i < grid.Height; ++i)
            {
                if (grid.CellExists(startPoint.X, i))
                {
                    return new IPoint(startPoint.X, i);
                }
            }
            return IPoint.NAN;
        }

        /// <summary>
        /// Fills cells with chips in two passes: first the chips the level defines (chip type &gt;=
        /// 0), then random ones for the rest. The random pass repeats until HintManager finds at
        /// least one possible move. Donut box parts are linked before chip visuals are created, and
        /// clock parts and dough visuals after.
        /// </summary>
        public static void InitializeChips(Grid grid, ILevelStructure levelStructure) 
        {
            // Computed once for the whole grid. GenerateChipData_OnGridCreate and
            // GenerateRandomModifierByMinMax skip a min-max rule whenever its code is in this
            // list.
            List<int> predefinedTypesToSkipMinMaxOnInit = GetPredefinedTypesToSkipMinMaxOnInit(levelStructure);

            //First iteration - predefined chips
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    Cell cell = grid.GetCellSafe(i, j);
                    if (cell == null)
                    {
                        continue;
                    }

                    int type = levelStructure.GetChipType(cell.Pos.X, cell.Pos.Y);
                    // Predefined chips are placed first, so the random pass already sees them when
                    // it checks neighbours to avoid automatches.
                    if (type >= 0)
                    {
                        // Passes null (default) as the automatch list. That list is read only in
                        // the branch for a negative type, which this pass never reaches because
                        // type >= 0 here.
                        ChipGenerateData data = GenerateChipData_OnGridCreate(levelStructure, grid, type, i, j, default, predefinedTypesToSkipMinMaxOnInit);
                        M3Core.Instance.ChipGeneratorManager.GenerateChip(grid, cell, data);
                    }
                }
            }

            //Second iteration - random chips
            do
            {
                // Each repetition regenerates chips for every non-predefined cell on the whole
                // grid, then reapplies the create-with-empty removal. The loop ends once
                // GetAllPossibleMoves(true) returns a non-empty list.
                for (int i = 0; i < grid.Width; ++i)
                {
                    for (int j = 0; j < grid.Height; ++j)
                    {
                        Cell cell = grid.GetCellSafe(i, j);
                        if (cell == null)
                        {
                            continue;
                        }

                        int type = levelStructure.GetChipType(cell.Pos.X, cell.Pos.Y);
                        if (type < 0)
                        {
                            // Built per cell from the chips already around it, so the picked type
                            // cannot finish a line of three with two equal neighbours.
                            List<int> excludedByAutomatch = GetExcludedTypesForAutomatch(grid, cell);
                            ChipGenerateData data = GenerateChipData_OnGridCreate(levelStructure, grid, type, i, j, excludedByAutomatch, predefinedTypesToSkipMinMaxOnInit);
                            // Null leaves the cell without a chip. GenerateChipData_OnGridCreate
                            // returns it for a plain random cell under a blanket.
                            if (data == null)
                            {
                                continue;
                            }
                            M3Core.Instance.ChipGeneratorManager.GenerateChip(grid, cell, data);
                        }
                    }
                }
                if (levelStructure.IsCreateWithEmpty())
                {
                    var helper = new CreateWithEmptyHelper(levelStructure);
                    helper.RemoveUnderBlocks(grid);
                }
            } while (HintManager.GetAllPossibleMoves(true).Count == 0);

            // Donut box parts are linked to their root before any chip visual is created; clock
            // parts are linked only afterwards, in OnAllChipsCreated.
            OnAllChipsCreated_BeforeVisual(grid);

            if (Constants.Instance.Match3WithVisual)
            {
                for (int i = 0; i < grid.Width; ++i)
                {
                    for (int j = 0; j < grid.Height; ++j)
                    {
                        Cell cell = grid.GetCellSafe(i, j);
                        if (cell != null && cell.Chip != null)
                        {
                            VisualFactory.CreateVisualChip(cell.Chip);
                        }
                    }
                }
            }

            OnAllChipsCreated(grid);
        }

        /// <summary>
        /// Each clock root is the top-left chip of a 2×2 block. The chips to its right, below it
        /// and diagonally below-right are initialized with it as their root. Those three cells must
        /// exist and hold ChipModelClockChild top models.
        /// </summary>
        private static void OnAllChipsCreated(Grid grid)
        {
            List<Chip> clockRootList = grid.GetChipsByFunc(c => c.Properties.IsClockRoot);
            foreach (var item in clockRootList)
            {
                var clockRoot = item.TopModel as ChipModelClockRoot;
                (grid.GetCell(item.Pos.X + 1, item.Pos.Y).Chip.TopModel as ChipModelClockChild).Initialize(clockRoot);
                (grid.GetCell(item.Pos.X, item.Pos.Y + 1).Chip.TopModel as ChipModelClockChild).Initialize(clockRoot);
                (grid.GetCell(item.Pos.X + 1, item.Pos.Y + 1).Chip.TopModel as ChipModelClockChild).Initialize(clockRoot);
            }
            // Dough visuals are initialized here, after every chip visual has been created.
            M3Core.Instance.OnGridStableManagers.DoughManager.InitVisual();
        }

        private static void OnAllChipsCreated_BeforeVisual(Grid grid)
        {
            // A chip whose DonutBoxType is 26 acts as the top-left root of a 2×2 box. The three
            // other cells must hold ChipModelDonutBox top models, and each receives that root
            // through SetRootModel.
            List<Chip> boxList = grid.GetChipsByFunc(c => c.Properties.DonutBoxType == 26);
            foreach (var item in boxList)
            {
                var root = item.TopModel as ChipModelDonutBox;
                (grid.GetCell(item.Pos.X + 1, item.Pos.Y).Chip.TopModel as ChipModelDonutBox).SetRootModel(root);
                (grid.GetCell(item.Pos.X, item.Pos.Y + 1).Chip.TopModel as ChipModelDonutBox).SetRootModel(root);
                (grid.GetCell(item.Pos.X + 1, item.Pos.Y + 1).Chip.TopModel as ChipModelDonutBox).SetRootModel(root);
            }
        }


        /// <summary>
        /// Builds generation data for one cell. A flowerbed overrides the type and gets no
        /// modifiers. A donut box type is copied into DonutBox. Otherwise a negative type is
        /// replaced by a random one, and modifiers come from the level config or, if it has none,
        /// from the min-max rules. Returns null only for a plain random cell under a blanket.
        /// </summary>
        private static ChipGenerateData GenerateChipData_OnGridCreate(ILevelStructure levelStructure, Grid grid, int type, int x, int y, List<int> excludedByAutomatch, List<int> excludedTypesAndModForMinMax)
        {
            ChipGenerateData data = new ChipGenerateData();
            data.Type = type;

            data.ingredient = levelStructure.GetIngredient(x, y);
            data.gumJar = levelStructure.GetGumJar(x, y);

            // An accumulated bomb type gets the ACCUMULATED_BOMB bonus. Any config modifier other
            // than 30 later clears it in SetModifierFromConfig.
            if (Common.IsAccumuluatedBomb(data.Type))
            {
                data.Bonus = BonusType.ACCUMULATED_BOMB;
            }
            FlowerbedObjectData flowerbed = levelStructure.GetFlowerbed(x, y);
            if (flowerbed != null)
            {
                data.flowerbed = flowerbed;
                data.Type = flowerbed.type;
            }
            else
            {
                // A donut box keeps its type, copies it into DonutBox and gets no modifiers.
                if (Common.IsDonutBox(data.Type))
                {
                    data.DonutBox = data.Type;
                }
                else
                {
                    int modifier = levelStructure.GetModifier(x, y);
                    int special = levelStructure.GetSpecials(x, y);

                    // A positive modifier or a positive special counts as configured. The cell
                    // then takes SetModifierFromConfig instead of the min-max rules.
                    bool hasMod = modifier > 0 || special > 0;
                    // A random cell whose only content is special 24 or 25, which set Dough in
                    // SetModifierFromConfig, keeps its negative type, so no random chip type is
                    // picked for it. Any positive modifier, bonus, gum jar, or ingredient that is
                    // not an exit cancels this.
                    bool isEmptyMod = data.Type < 0 && (special == 24 || special == 25) &&
                                      modifier <= 0 && data.Bonus == BonusType.NONE &&
                                      (data.ingredient == null || data.ingredient.isOut) &&
                                      data.gumJar == 0;

                    if (data.Type < 0 && !isEmptyMod)
                    {
                        if (!hasMod && data.Bonus == BonusType.NONE)
                        {
                            if (data.ingredient == null || data.ingredient.isOut)
                            {
                                if (data.gumJar == 0)
                                {
                                    // A random cell with no modifier, bonus, gum jar or non-exit
                                    // ingredient that lies under a blanket gets no chip.
                                    if (M3Core.Instance.BlanketManager.BlanketExists(x, y))
                                    {
                                        return null;
                                    }
                                }
                            }
                        }

                        // For some modifiers, the types from
                        // GetTypesWithWeightsButNotSuitableForMod join the exclusions, so the
                        // weighted pick cannot land on them.
                        if (hasMod)
                        {
                            List<int> typesWithWeightsLessForMod = GetTypesWithWeightsButNotSuitableForMod(modifier);
                            excludedByAutomatch.AddRange(typesWithWeightsLessForMod);
                        }

                        // Only an unmodified cell can become type 8 (COOKIE, per
                        // GetPredefinedTypesToSkipMinMaxOnInit), and only when the level
                        // predefines none and the min-max check allows it. Otherwise the type is
                        // picked by weights, skipping the excluded types.
                        if (!hasMod && excludedTypesAndModForMinMax.Contains(8) == false && M3Core.Instance.ChipGeneratorManager.
                                GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.COOKIE))
                        {
                            data.Type = 8;
                        }
                        else
                        {
                            data.Type = M3Core.Instance.ChipGeneratorManager.GeneratorByWeights.GetRandomTypeByWeights(excludedByAutomatch);
                        }
                    }

                    // This step also runs for predefined chips, so a predefined chip without
                    // config modifiers can still get one min-max modifier or type change.
                    if (hasMod)
                    {
                        SetModifierFromConfig(data, modifier, special);
                    }
                    else
                    {
                        GenerateRandomModifierByMinMax(grid, data, excludedTypesAndModForMinMax);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Applies the configured special first, then the modifier. Each group clears the fields it
        /// owns before setting one, so the modifier wins where they overlap. Example: special 3
        /// with modifier 1 ends with Arrow false and Bonus BLAST.
        /// </summary>
        private static void SetModifierFromConfig(ChipGenerateData data, int modifier, int special)
        {
            // A special code not listed below leaves Gum, Block, Arrow and Honey cleared; Dough is
            // not cleared here.
            if (special != 0)
            {
                data.Gum = 0;
                data.Block = 0;
                data.Arrow = false;
                data.Honey = 0;

                if (special == 20) data.Gum = 1;
                else if (special == 21) data.Gum = 2;
                else if (special == 22) data.Gum = 3;
                else if (special == 23) data.Gum = 4;
                else if (special == 2) data.Block = 1;
                else if (special == 4) data.Block = 2;
                else if (special == 3) data.Arrow = true;
                else if (special == 11) data.Honey = 1;
                else if (special == 12) data.Honey = 2;
                else if (special == 13) data.Honey = 3;
                else if (special == 14) data.Honey = 4;
                else if (special == 15) data.Honey = 5;
                else if (special == 16) data.Honey = 6;
                else if (special == 24) data.Dough = 1;
                else if (special == 25) data.Dough = 2;
            }

            // A positive modifier clears Arrow, Bonus, MagicBall and TimeBomb first. This includes
            // a Bonus set earlier from the chip type and an Arrow set by special 3.
            if (modifier > 0)
            {
                data.Arrow = false;
                data.Bonus = BonusType.NONE;
                data.MagicBall = false;
                data.TimeBomb = false;

                // Codes in the first group, and unknown codes through default, keep the fields
                // just cleared. Petard, Tornado and BonusBoxType are only ever set in this method,
                // never cleared.
                switch (modifier)
                {
                    case 2:
                    case 4:
                    case 5:
                    case 7:
                    case 9:
                    case 107:
                    case 112:
                        // nothing
                        break;
                    case 1:
                        data.Bonus = BonusType.BLAST;
                        break;
                    case 8:
                        data.Bonus = BonusType.CROSS;
                        break;
                    case 3:
                        data.Bonus = BonusType.LIGHTNING;
                        break;
                    case 10:
                        data.Bonus = BonusType.BOMB;
                        break;
                    case 6:
                        data.Arrow = true;
                        break;
                    case 11:
                        data.Petard = true;
                        break;
                    case 113:
                        data.TimeBomb = true;
                        break;
                    case 106:
                        data.MagicBall = true;
                        break;
                    case 108:
                        data.Tornado = true;
                        break;
                    case 109:
                        data.BonusBoxType = BonusType.BLAST;
                        break;
                    case 110:
                        data.BonusBoxType = BonusType.CROSS;
                        break;
                    case 111:
                        data.BonusBoxType = BonusType.LIGHTNING;
                        break;
                    case 30:
                        data.Bonus = BonusType.ACCUMULATED_BOMB;
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Applies at most one min-max rule, tried in this order: Block, type 13, Gum, Arrow,
        /// Petard. A rule is skipped when its code is in the exclusion list, and Block and Gum also
        /// need a colour or violet type. Because the chain is else-if, each later
        /// CheckCreateByMinMax call happens only after every earlier rule has failed.
        /// </summary>
        public static void GenerateRandomModifierByMinMax(Grid grid, ChipGenerateData data, List<int> excludedTypesAndModForMinMax)
        {
            if (excludedTypesAndModForMinMax.Contains(2) == false && TypeIsValidForBlock(data.Type) &&
                M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.BLOCK))
            {
                data.Block = 1;
            }
            else if (excludedTypesAndModForMinMax.Contains(13) == false &&
                     M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.LICORICE))
            {
                data.Type = 13;
            }
            else if (excludedTypesAndModForMinMax.Contains(20) == false && TypeIsValidForGum(data.Type) &&
                     M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.GUM))
            {
                data.Gum = 1;
            }
            else if (excludedTypesAndModForMinMax.Contains(6) == false &&
                     M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.ICE_CREAM))
            {
                data.Arrow = true;
            }
            else if (excludedTypesAndModForMinMax.Contains(11) == false &&
                     M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(grid, MinMaxType.OWL))
            {
                data.Petard = true;
            }
        }

        /// <summary>
        /// Для этих конкретных типов и модификаций, что в случае наличия предопределенных сущностей на уровне, мы не будем
        /// генерировать и фор МинМакс, чтобы не кешать ограничения.
        /// </summary>
        private static List<int> GetPredefinedTypesToSkipMinMaxOnInit(ILevelStructure levelStructure)
        {
            // A code is added only when the level places at least one entity with it.
            // InitializeChips passes the result down as excludedTypesAndModForMinMax.
            List<int> result = new List<int>();
            if (levelStructure.GetPredefinedCount(8) > 0)
            {
                result.Add(8);  // ChipType.COOKIE
            }
            if (levelStructure.GetPredefinedCount(20) > 0)  // 20 - Gum Configurator 
            {
                result.Add(20); // ChipModifiers.Gum
            }
            if (levelStructure.GetPredefinedCount(2) > 0)   // 2 - Block Configurator 
            {
                result.Add(2);  // ChipModifiers.Block
            }
            if (levelStructure.GetPredefinedCount(3) > 0)   // 3 - Arrow Configurator
            {
                result.Add(3);  // ChipModifiers.Arrow
            }
            if (levelStructure.GetPredefinedCount(106) > 0) // 106 - Magic Ball Configurator
            {
                result.Add(106); // ChipModifiers.MagicBall
            }
            if (levelStructure.GetPredefinedCount(113) > 0) // 113 - Time Bomb Configurator 
            {
                result.Add(113); // ChipModifiers.TimeBomb
            }
            if (levelStructure.GetPredefinedCount(11) > 0) // 11 - Petard Configurator 
            {
                result.Add(11);  // ChipModifiers.Petard
            }
            if (levelStructure.GetPredefinedCount(30) > 0) // 30 - Accumulated Bomb Configurator 
            {
                result.Add(30);  // ChipModifiers.AccumulatedBomb
            }
            if (levelStructure.GetPredefinedCount(6) > 0) // 6 - Ice Cream Configurator
            {
                result.Add(6);  // ChipType.ICE_CREAM
            }
            return result;
        }

        /// <summary>
        /// Типы чипов, которая будут опущены при генерации случайным образом для предотвращения автоматчей на этом чипе.
        /// </summary>
        private static List<int> GetExcludedTypesForAutomatch(Grid grid, Cell cell)
        {
            // Checks six neighbour pairs: two cells to the left, two to the right, and one on each
            // side horizontally, then the same three vertically. When both cells of a pair hold
            // matchable chips with equal matching values, that value is excluded. Example: chips
            // of value 3 at (x-2,y) and (x-1,y) put 3 in the result.
            List<int> result = new List<int>();

            Cell left = grid.GetCellSafe(cell.Pos.X - 2, cell.Pos.Y);
            Cell center = grid.GetCellSafe(cell.Pos.X - 1, cell.Pos.Y);
            if (IsExclude(left, center))            {
                AddExcludeType(result, left);
            }

            left = grid.GetCellSafe(cell.Pos.X + 2, cell.Pos.Y);
            center = grid.GetCellSafe(cell.Pos.X + 1, cell.Pos.Y);
            if (IsExclude(left, center))
            {
                AddExcludeType(result, left);
            }

            // This pair straddles the cell, catching a gap between two equal chips, such as value
            // 5 at both x-1 and x+1.
            left = grid.GetCellSafe(cell.Pos.X - 1, cell.Pos.Y);
            center = grid.GetCellSafe(cell.Pos.X + 1, cell.Pos.Y);
            if (IsExclude(left, center))
            {
                AddExcludeType(result, left);
            }


            left = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y - 2);
            center = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y - 1);
            if (IsExclude(left, center))
            {
                AddExcludeType(result, left);
            }

            left = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y + 2);
            center = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y + 1);
            if (IsExclude(left, center))
            {
                AddExcludeType(result, left);
            }

            left = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y - 1);
            center = grid.GetCellSafe(cell.Pos.X, cell.Pos.Y + 1);
            if (IsExclude(left, center))
            {
                AddExcludeType(result, left);
            }

            return result;
        }

        /// <summary>
        /// Adds a's matching value once, dropping duplicates from several pairs. Callers pass a
        /// only after IsExclude returned true for it, so a.Chip is non-null.
        /// </summary>
        private static void AddExcludeType(List<int> result, Cell a)
        {
            int v = a.Chip.GetMatchingValue();
            if (!result.Contains(v))
            {
                result.Add(v);
            }
        }

        /// <summary>
        /// Returns false when either cell is missing, empty, or holds a chip that cannot match;
        /// only otherwise are the two matching values compared.
        /// </summary>
        private static bool IsExclude(Cell a, Cell b)
        {
            if (a == null)
            {
                return false;
            }

            if (a.Chip == null)
            {
                return false;
            }

            if (b == null)
            {
                return false;
            }

            if (b.Chip == null)
            {
                return false;
            }

            if (!a.Chip.IsMatchable())
            {
                return false;
            }

            if (!b.Chip.IsMatchable())
            {
                return false;
            }

            return a.Chip.GetMatchingValue() == b.Chip.GetMatchingValue();
        }

        /// <summary>
        /// Получить типы с повышенным весом для данного мода. Такие типы не будут выбраны при случайном получении нового типа.
        /// </summary>
        private static List<int> GetTypesWithWeightsButNotSuitableForMod(int modId)
        {
            // Modifiers 6, 113, 106 and 11 rule out types 7, 25 and 13 for the random pick; every
            // other modifier rules out nothing. A new list is returned on each call, and the
            // caller appends it to its exclusion list.
            switch (modId)
            {
                case 6:
                case 113:
                case 106:
                case 11:
                    return new List<int>() { 7/*LicoriceChip*/, 25/*UnlayerableBox*/, 13/*Licorice*/ };
                default:
                    return new List<int>();
            }
        }

        /// <summary>
        /// Block and Gum accept colour or violet types; the other checks accept colour types only.
        /// </summary>
        private static bool TypeIsValidForBlock(int type)
        {
            return Common.IsColorChipType(type) || Common.IsVioletType(type);
        }

        public static bool TypeIsValidForGum(int type)
        {
            return Common.IsColorChipType(type) || Common.IsVioletType(type);
        }

        private static bool TypeIsValidForArrow(int type)
        {
            return Common.IsColorChipType(type);
        }

        private static bool TypeIsValidForBomb(int type)
        {
            return Common.IsColorChipType(type);
        }

        private static bool TypeIsValidForMagicBall(int type)
        {
            return Common.IsColorChipType(type);
        }

        private static bool TypeIsValidForPetard(int type)
        {
            return Common.IsColorChipType(type);
        }

        /// <summary>
        /// Reads each point's wall data, which may give both a horizontal and a vertical wall.
        /// Walls are keyed by WallPos, so a later wall at the same position replaces an earlier
        /// one.
        /// </summary>
        public static Dictionary<WallPos, Wall> InitializeWalls(int width, int height, ILevelStructure levelStructure)
        {
            Dictionary<WallPos, Wall> walls = new Dictionary<WallPos, Wall>();

            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    WallObjectData wallObject = levelStructure.GetWall(i, j);
                    if (wallObject != null)
                    {
                        if (wallObject.IsHorizontal)
                        {
                            Wall wall = CreateHorizontalWall(i, j, wallObject.level_hor);
                            walls[wall.Pos] = wall;
                        }
                        if (wallObject.IsVertical)
                        {
                            Wall wall = CreateVerticalWall(i, j, wallObject.level_vert);
                            walls[wall.Pos] = wall;
                        }
                    }
                }
            }

            return walls;
        }

        /// <summary>
        /// A horizontal wall of the given level separates (x, y) from (x, y - 1), the cell above
        /// it.
        /// </summary>
        private static Wall CreateHorizontalWall(int x, int y, int level)
        {
            var pos1 = new IPoint(x, y);
            var pos2 = new IPoint(x, y - 1);
            Wall wall = new Wall(new WallPos(pos1, pos2), level, WallType.Horizontal);
            if (Constants.Instance.Match3WithVisual)
            {
                VisualFactory.CreateVisualWall(wall);
            }
            return wall;
        }

        /// <summary>
        /// A vertical wall separates (x, y) from its left neighbour (x - 1, y).
        /// </summary>
        private static Wall CreateVerticalWall(int x, int y, int level)
        {
            var pos1 = new IPoint(x, y);
            var pos2 = new IPoint(x - 1, y);
            Wall wall = new Wall(new WallPos(pos1, pos2), level, WallType.Vertical);
            if (Constants.Instance.Match3WithVisual)
            {
                VisualFactory.CreateVisualWall(wall);
            }
            return wall;
        }

        /// <summary>
        /// Marks ingredient exit cells. Explicit exits come from ingredient data with isOut set. If
        /// there are none and the level has a LOWER_INGRIDIENT task, the bottom existing cell of
        /// each column becomes an exit. If neither applies, every entry stays false.
        /// </summary>
        public static bool[,] InitializeIngredientsExits(Grid grid, ILevelStructure levelStructure)
        {
            var result = new bool[grid.Width, grid.Height];

            bool anyExit = false;

            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (grid.CellExists(i, j))
                    {
                        var ingMetaData = levelStructure.GetIngredient(i, j);
                        result[i, j] = (ingMetaData != null && ingMetaData.isOut);
                        if (result[i, j])
                        {
                            anyExit = true;
                        }
                    }
                }
            }

            // Если нет явных выходов, то просто делаем из нижней клетки каждой колонки выход.
            if (!anyExit)
            {
                if (LinqExtensions.Any<ILevelTaskData>(levelStructure.GetLevelTasksData().tasks, a => a.Type == LevelTaskType.LOWER_INGRIDIENT))
                {
                    for (int i = 0; i < grid.Width; ++i)
                    {
                        // Scans up from the last row, so the first existing cell found is the
                        // lowest in its column; a column with no cells gets no exit.
                        for (int j = grid.Height - 1; j >= 0; --j)
                        {
                            if (result[i, j])
                            {
                                break;
                            }
                            if (grid.CellExists(i, j))
                            {
                                result[i, j] = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Visuals are made in a separate pass, so explicit and fallback exits get them the
            // same way.
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (grid.CellExists(i, j) && result[i, j] && Constants.Instance.Match3WithVisual)
                    {
                        VisualFactory.CreateVisualIngredientOut(i, j);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Places a TunerJam at every point the level marks with jam, without checking that a cell
        /// exists there; other entries stay null.
        /// </summary>
        public static TunerJam[,] InitializeTunerJam(Grid grid, ILevelStructure levelStructure)
        {
            var result = new TunerJam[grid.Width, grid.Height];
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (levelStructure.HasJam(i, j))
                    {
                        var jam = new TunerJam(new IPoint(i, j));
                        result[i, j] = jam;

                        if (Constants.Instance.Match3WithVisual)
                        {
                            VisualFactory.CreateVisualTunerJam(jam, false);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates one TunerBlanket per entry in the level parameters' blanket list, in list order;
        /// a null list gives an empty result.
        /// </summary>
        public static List<TunerBlanket> InitializeTunerBlanket(Grid grid, ILevelStructure levelStructure)
        {
            var tunerBlanketList = new List<TunerBlanket>();

            var blankets = levelStructure.GetParams().blanketsList;
            if (blankets != null)
            {
                foreach (var item in blankets)
                {
                    var tunerBlanket = new TunerBlanket(new IPoint(item.position.X, item.position.Y), item);
                    tunerBlanketList.Add(tunerBlanket);

                    if (Constants.Instance.Match3WithVisual)
                    {
                        VisualFactory.CreateVisualTunerBlanket(tunerBlanket);
                    }
                }
            }

            return tunerBlanketList;
        }

        /// <summary>
        /// A wax value of 1 or more creates tuner wax through WaxManager. Value 2 also adds a
        /// ChipModelWax to the chip on that cell, then hides the tuner wax object and shows the
        /// chip-model visual instead. Value 2 needs an existing cell holding a chip, so chips must
        /// already be generated.
        /// </summary>
        public static void InitializeWax(Grid grid, ILevelStructure levelStructure)
        {
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    int waxValue = levelStructure.GetTunerWax(i, j);
                    if (waxValue > 0)
                    {
                        var tunerWax = M3Core.Instance.OnGridStableManagers.WaxManager.CreateTunerWax(new IPoint(i, j));
                        if (Constants.Instance.Match3WithVisual)
                        {
                            VisualFactory.CreateVisualTunerWax(tunerWax);
                        }

                        if (waxValue == 2)
                        {
                            Cell cell = grid.GetCell(i, j);
                            ChipModelWax wax = LogicFactory.CreateWaxModel(cell.Chip);
                            cell.Chip.AddModel(wax);
                            
                            if (Constants.Instance.Match3WithVisual)
                            {
                                tunerWax.GameObject.SetActive(false);
                                VisualFactory.CreateVisualForChipModel(cell.Chip, wax, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each jar-as-spawner point adds a born on the cell directly below it (j + 1). The born is
        /// registered straight with BornManager instead of being returned. Without a cell below, an
        /// error is logged and the jar is skipped.
        /// </summary>
        public static void InitializeJarsAsSpawners(Grid grid, ILevelStructure levelStructure)
        {
            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (levelStructure.IsJarAsSpawner(i, j))
                    {
                        if (!grid.CellExists(i, j+1))
                        {
                            Debug.LogError("Spawner above null cell ?");
                            continue;
                        }
                        var tunerBorn = new TunerBornCommon(new IPoint(i, j + 1));
                        M3Core.Instance.BornManager.AddBorn(tunerBorn);
                        if (Constants.Instance.Match3WithVisual)
                        {
                            VisualFactory.CreateVisualBorn(tunerBorn, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest rectangle holding every existing cell, as (xMin, xMax, yMin, yMax).
        /// Example: cells spanning x 2–5 and y 1–7 give IRect(2, 5, 1, 7).
        /// </summary>
        public static IRect InitializeBounds(Grid grid)
        {
            // Starting from the opposite extremes lets the first existing cell set all four
            // bounds. With no cells at all, the result stays (Width - 1, 0, Height - 1, 0).
            int xMin = grid.Width - 1;
            int xMax = 0;
            int yMin = grid.Height - 1;
            int yMax = 0;

            for (int i = 0; i < grid.Width; ++i)
            {
                for (int j = 0; j < grid.Height; ++j)
                {
                    if (grid.CellExists(i, j))
                    {
                        if (i < xMin) xMin = i;
                        if (i > xMax) xMax = i;
                        if (j < yMin) yMin = j;
                        if (j > yMax) yMax = j;
                    }
                }
            }
            return new IRect(xMin, xMax, yMin, yMax);
        }
    }
}
