/*
 * Builds board chips by creating a Chip at a position and attaching models that give it its
 * behavior. Each model receives its chip in the constructor and is then attached with AddModel, so
 * every helper does both steps for its caller. Most Cell-taking methods overwrite cell.Chip with
 * the new chip and return it, while the IPoint variants build a detached chip that their Cell
 * wrappers then store. The Add...OnTop methods stack an extra model on an existing chip instead of
 * replacing it. Clock and jar creation also reach into the global M3Core instance, writing grid
 * cells or registering a birth tuner.
 */
namespace Match3
{
  using System.Collections.Generic;
  

  public static class LogicFactory
  {
    /// <summary>
    /// Overwrites whatever chip the cell held with no check, then gives the new chip a color model
    /// for the given color.
    /// </summary>
    public static Chip CreateChipNormalOfColor(ChipColor color, Cell cell)
    {
      // The chip is stored in the cell first so the model below is built around the same reference
      // the cell now holds.
      cell.Chip = new Chip(cell.Pos);
      ChipModelColor chipModelColor = new ChipModelColor(cell.Chip, color);
      cell.Chip.AddModel(chipModelColor);
      return cell.Chip;
    }

    /// <summary>
    /// Delegates to CreateBonusBlast so one construction path serves both detached and cell-bound
    /// callers; only this wrapper writes into the cell.
    /// </summary>
    public static Chip CreateBonusBlastInCell(Cell cell, ChipColor color)
    {
      cell.Chip = CreateBonusBlast(cell.Pos, color);
      return cell.Chip;
    }

    /// <summary>
    /// The returned chip is not placed in any cell or grid; the caller decides where it goes.
    /// </summary>
    public static Chip CreateBonusBlast(IPoint pos, ChipColor color)
    {
      var chip = new Chip(pos);
      ChipModelBonusBlast modelBlast = new ChipModelBonusBlast(chip, color);
      chip.AddModel(modelBlast);
      return chip;
    }

    /// <summary>
    /// Same wrapper pattern as the blast bonus: build detached with CreateBonusBomb, then store in
    /// the cell.
    /// </summary>
    public static Chip CreateBonusBombInCell(Cell cell, ChipColor color)
    {
      cell.Chip = CreateBonusBomb(cell.Pos, color);
      return cell.Chip;
    }

    public static Chip CreateBonusBomb(IPoint pos, ChipColor color)
    {
      var chip = new Chip(pos);
      ChipModelBonusBomb modelBomb = new ChipModelBonusBomb(chip, color);
      chip.AddModel(modelBomb);
      return chip;
    }

    public static Chip CreateBonusCrossInCell(Cell cell, ChipColor color)
    {
      cell.Chip = CreateBonusCross(cell.Pos, color);
      return cell.Chip;
    }

    public static Chip CreateBonusCross(IPoint pos, ChipColor color)
    {
      var chip = new Chip(pos);
      ChipModelBonusCross modelCross = new ChipModelBonusCross(chip, color);
      chip.AddModel(modelCross);
      return chip;
    }

    public static Chip CreateBonusLightningInCell(Cell cell, ChipColor color)
    {
      // Calls CreateBonuLightning, the detached builder below, under its name as spelled.
      cell.Chip = CreateBonuLightning(cell.Pos, color);
      return cell.Chip;
    }

    public static Chip CreateBonuLightning(IPoint pos, ChipColor color)
    {
      Chip chip = new Chip(pos);
      ChipModelBonusLightning modelLightning = new ChipModelBonusLightning(chip, color);
      chip.AddModel(modelLightning);
      return chip;
    }

    public static Chip CreateChipUnbreakable(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelBlack chipModelBlack = new ChipModelBlack(cell.Chip);
      cell.Chip.AddModel(chipModelBlack);
      return cell.Chip;
    }

    /// <summary>
    /// Same shape as CreateChipLicoriceStatic; the two differ only in which model class receives
    /// the level.
    /// </summary>
    public static Chip CreateChipLicorice(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelLicorice chipModelLicorice = new ChipModelLicorice(cell.Chip, level);
      cell.Chip.AddModel(chipModelLicorice);
      return cell.Chip;
    }
    
    public static Chip CreateChipLicoriceStatic(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelLicoriceStatic chipModelLicorice = new ChipModelLicoriceStatic(cell.Chip, level);
      cell.Chip.AddModel(chipModelLicorice);
      return cell.Chip;
    }

    public static Chip CreateChipViolet(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelVioletGem chipModelViolet = new ChipModelVioletGem(cell.Chip);
      cell.Chip.AddModel(chipModelViolet);
      return cell.Chip;
    }

    public static Chip CreateChipCogWheel(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelCogWheel chipModelCogwheel = new ChipModelCogWheel(cell.Chip);
      cell.Chip.AddModel(chipModelCogwheel);
      return cell.Chip;
    }

    public static Chip CreateChipCookie(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelCookie chipModelCookie = new ChipModelCookie(cell.Chip, level);
      cell.Chip.AddModel(chipModelCookie);
      return cell.Chip;
    }

    public static Chip CreateChipStone(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelStone chipModelStone = new ChipModelStone(cell.Chip, level);
      cell.Chip.AddModel(chipModelStone);
      return cell.Chip;
    }

    public static Chip CreateChipChocolate(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelChocolate chipModelChocolate = new ChipModelChocolate(cell.Chip, level);
      cell.Chip.AddModel(chipModelChocolate);
      return cell.Chip;
    }

    public static Chip CreateChipGumJar(Cell cell, int level)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelGumJar chipModelGumJar = new ChipModelGumJar(cell.Chip, level);
      cell.Chip.AddModel(chipModelGumJar);
      return cell.Chip;
    }

    public static Chip CreateChipSpiderWebSimple(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelSimpleSpiderWeb chipModelOwner = new ChipModelSimpleSpiderWeb(cell.Chip);
      cell.Chip.AddModel(chipModelOwner);
      return cell.Chip;
    }

    public static Chip CreateChipSpider(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelSpider chipModelOwner = new ChipModelSpider(cell.Chip);
      cell.Chip.AddModel(chipModelOwner);
      return cell.Chip;
    }

    /// <summary>
    /// The moves argument for the time bomb model is fixed at 5 here, so every time bomb made
    /// through this method starts from that value regardless of caller.
    /// </summary>
    public static Chip CreateChipTimeBomb(Cell cell, ChipColor color)
    {
      int moves = 5;
      cell.Chip = new Chip(cell.Pos);
      ChipModelTimeBomb chipModelTimeBomb = new ChipModelTimeBomb(cell.Chip, moves, color);
      cell.Chip.AddModel(chipModelTimeBomb);
      return cell.Chip;
    }

    public static Chip CreateIngredientBee(Cell cell) 
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelIngredientBee beeIngredient = new ChipModelIngredientBee(cell.Chip);
      cell.Chip.AddModel(beeIngredient);
      return cell.Chip;
    }
    
    public static Chip CreateChipArrow(Cell cell, ChipColor color)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelArrow chipArrow = new ChipModelArrow(cell.Chip, color);
      cell.Chip.AddModel(chipArrow);
      return cell.Chip;
    }
    
    public static Chip CreateChipMagicBall(Cell cell, ChipColor color)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelMagicBall chipArrow = new ChipModelMagicBall(cell.Chip, color);
      cell.Chip.AddModel(chipArrow);
      return cell.Chip;
    }

    public static Chip CreateChipIngredient(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelIngredient ingredientCloud = new ChipModelIngredient(cell.Chip);
      cell.Chip.AddModel(ingredientCloud);
      return cell.Chip;
    }

    /// <summary>
    /// Takes level before cell, the reverse of most creators here, and passes level first to the
    /// model constructor too.
    /// </summary>
    public static Chip CreateChipAddMoves(int level, Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelAddMoves chipModelAddMoves = new ChipModelAddMoves(level, cell.Chip);
      cell.Chip.AddModel(chipModelAddMoves);
      return cell.Chip;
    }

    public static Chip CreateChipMetalSpiderWeb(int level, Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelMetalSpiderWeb chipModelMetalSpiderWeb = new ChipModelMetalSpiderWeb(level, cell.Chip);
      cell.Chip.AddModel(chipModelMetalSpiderWeb);
      return cell.Chip;
    }

    /// <summary>
    /// The bonus box model is given the BonusType it carries; no color is involved.
    /// </summary>
    public static Chip CreateChipBonusBox(BonusType bonusType, Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelBonusBox chipModelBonusBox = new ChipModelBonusBox(cell.Chip, bonusType);
      cell.Chip.AddModel(chipModelBonusBox);
      return cell.Chip;
    }

    public static Chip CreateChipPetard(ChipColor color, Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelPetard chipModelPetard = new ChipModelPetard(cell.Chip, color);
      cell.Chip.AddModel(chipModelPetard);
      return cell.Chip;
    }

    /// <summary>
    /// Adds a gum model to an existing chip without replacing it, so chip must be non-null; nothing
    /// is returned, unlike the glass, honey and dough variants.
    /// </summary>
    public static void AddGumModelOnTop(Chip chip, int level)
    {
      ChipModelGum chipModelGum = new ChipModelGum(chip, level);
      chip.AddModel(chipModelGum);
    }
    
    /// <summary>
    /// Returns the attached model so the caller can keep a direct reference to it.
    /// </summary>
    public static ChipModelMultiLevelGlass AddMultiLevelGlassOnTop(Chip chip, int level)
    {
      ChipModelMultiLevelGlass chipModelMultiLevelGlass = new ChipModelMultiLevelGlass(chip, level);
      chip.AddModel(chipModelMultiLevelGlass);
      return chipModelMultiLevelGlass;
    }

    public static ChipModelHoney AddHoneyOnTop(Chip chip, int level)
    {
      ChipModelHoney chipModelHoney = new ChipModelHoney(chip, level);
      chip.AddModel(chipModelHoney);
      return chipModelHoney;
    }

    /// <summary>
    /// The only on-top helper that takes a cell: if the cell is empty it first creates a bare chip
    /// with no other models, so dough can sit on an otherwise empty cell; an existing chip is kept
    /// and the dough is stacked on it.
    /// </summary>
    public static ChipModelDough AddDoughOnTop(Cell cell, int level)
    {
      if (cell.Chip == null)
      {
        cell.Chip = new Chip(cell.Pos);
      }
      ChipModelDough chipModelDough = new ChipModelDough(cell.Chip, level);
      cell.Chip.AddModel(chipModelDough);
      return chipModelDough;
    }

    /// <summary>
    /// Builds the glass model from the chip alone and attaches it, returning the model for the
    /// caller.
    /// </summary>
    public static ChipModelGlass AddGlassModelOnTop(Chip chip, int level)
    {
      ChipModelGlass chipModelGlass = new ChipModelGlass(chip);
      chip.AddModel(chipModelGlass);
      return chipModelGlass;
    }

    public static void AddBlockModelOnTop(Chip chip, int level)
    {
      ChipModelBlock chipModelBlock = new ChipModelBlock(chip, level);
      chip.AddModel(chipModelBlock);
    }

    /// <summary>
    /// Unlike the other creators, which silently overwrite, this throws if the cell already holds a
    /// chip, with the position in the message.
    /// </summary>
    public static Chip CreateChipTornadoInCell(Cell cell)
    {
      if (cell.Chip != null)
      {
        throw new System.Exception($"CreateChipTornadoInCell: Replacing chip in cell {cell.Pos}");
      }
      cell.Chip = new Chip(cell.Pos);
      ChipModelTornado chipModelOwner = new ChipModelTornado(cell.Chip);
      cell.Chip.AddModel(chipModelOwner);
      return cell.Chip;
    }
    
    /// <summary>
    /// Only constructs the model around the chip; it is not attached, so the caller must AddModel
    /// it for it to take effect.
    /// </summary>
    public static ChipModelTornado CreateTornadoModel(Chip chip)
    {
      return new ChipModelTornado(chip);
    }

    /// <summary>
    /// Like CreateTornadoModel, returns an unattached model that the caller still has to add to the
    /// chip.
    /// </summary>
    public static ChipModelWax CreateWaxModel(Chip chip)
    {
      return new ChipModelWax(chip);
    }

    /// <summary>
    /// Lays out a 2x2 clock: the root at pos and child chips at +1 X, +1 Y and +1 on both. For pos
    /// (3,4) the chips land at (3,4), (4,4), (3,5) and (4,5). Each chip is written straight into
    /// the cell returned by the current grid's GetCell, so all four positions need cells there. The
    /// list comes back root first, then the three children in that order.
    /// </summary>
    public static List<Chip> CreateClockInCells(IPoint pos)
    {
      List<Chip> result = new List<Chip>();

      Chip rootChip = new Chip(pos);
      ChipModelClockRoot rootModel = new ChipModelClockRoot(rootChip);
      rootChip.AddModel(rootModel);
      // The grid cell is looked up by the chip's own position, so the chip and the cell it is
      // stored in always agree.
      M3Core.Instance.Grid.GetCell(rootChip.Pos.X, rootChip.Pos.Y).Chip = rootChip;

      Chip childLeft = new Chip(pos + new IPoint(1, 0));
      ChipModelClockChild childLeftModel = new ChipModelClockChild(childLeft);
      // Each child is linked to the root model before being attached, so all three children share
      // the same root.
      childLeftModel.Initialize(rootModel);
      childLeft.AddModel(childLeftModel);
      M3Core.Instance.Grid.GetCell(childLeft.Pos.X, childLeft.Pos.Y).Chip = childLeft;

      Chip childUp = new Chip(pos + new IPoint(0, 1));
      ChipModelClockChild childUpModel = new ChipModelClockChild(childUp);
      childUpModel.Initialize(rootModel);
      childUp.AddModel(childUpModel);
      M3Core.Instance.Grid.GetCell(childUp.Pos.X, childUp.Pos.Y).Chip = childUp;

      Chip childLeftUp = new Chip(pos + new IPoint(1, 1));
      ChipModelClockChild childLeftUpModel = new ChipModelClockChild(childLeftUp);
      childLeftUpModel.Initialize(rootModel);
      childLeftUp.AddModel(childLeftUpModel);
      M3Core.Instance.Grid.GetCell(childLeftUp.Pos.X, childLeftUp.Pos.Y).Chip = childLeftUp;

      result.Add(rootChip);
      result.Add(childLeft);
      result.Add(childUp);
      result.Add(childLeftUp);

      return result;
    }

    /// <summary>
    /// Creates a lone clock root in one cell with no children placed around it.
    /// </summary>
    public static Chip CreateClockHost(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelClockRoot chipModelClockRoot = new ChipModelClockRoot(cell.Chip);
      cell.Chip.AddModel(chipModelClockRoot);
      return cell.Chip;
    }

    /// <summary>
    /// Creates a clock child without calling Initialize, so unlike the children made in
    /// CreateClockInCells it is not linked to any root here.
    /// </summary>
    public static Chip CreateClockPart(Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelClockChild chipModelClockChild = new ChipModelClockChild(cell.Chip);
      cell.Chip.AddModel(chipModelClockChild);
      return cell.Chip;
    }

    public static Chip CreateDonutBox(Cell cell, int type)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelDonutBox chipModelOwner = new ChipModelDonutBox(cell.Chip, type);
      cell.Chip.AddModel(chipModelOwner);
      return cell.Chip;
    }

    /// <summary>
    /// Places a jar chip in the cell and, if the grid has a cell whose Y is one greater, registers
    /// a TunerBornJar for that position with the BornManager, given the same jarGenerateTypes. For
    /// a jar at (2,0) the tuner targets (2,1); if no cell exists there no tuner is added but the
    /// jar is still created.
    /// </summary>
    public static Chip CreateJarChipInCell(List<JarGenerateType> jarGenerateTypes, Grid grid, Cell cell)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelJar chipModelJar = new ChipModelJar(cell.Chip, jarGenerateTypes);
      cell.Chip.AddModel(chipModelJar);

      IPoint downCellPoint = new IPoint(cell.Pos.X, cell.Pos.Y + 1);
      // Checked through the grid passed in, while the tuner is registered with the global
      // BornManager, so both should describe the same board.
      if (grid.CellExists(downCellPoint.X, downCellPoint.Y))
      {
        TunerBornJar tunerBornJar = new TunerBornJar(downCellPoint, jarGenerateTypes);
        M3Core.Instance.BornManager.AddBorn(tunerBornJar);
      }

      return cell.Chip;
    }
    
    /// <summary>
    /// Same wrapper pattern as the other bonuses, but the accumulated bomb takes no color.
    /// </summary>
    public static Chip CreateBonusAccumulatedBombInCell(Cell cell)
    {
      cell.Chip = CreateBonusAccumulatedBomb(cell.Pos);
      return cell.Chip;
    }

    public static Chip CreateBonusAccumulatedBomb(IPoint pos)
    {
      var chip = new Chip(pos);
      ChipModelBonusAccumulatedBomb modelBomb = new ChipModelBonusAccumulatedBomb(chip);
      chip.AddModel(modelBomb);
      return chip;
    }
    
    /// <summary>
    /// Reads the color and level from the flowerbed data and passes both to the model; the cell's
    /// previous chip is replaced.
    /// </summary>
    public static Chip CreateFlowerbed(Cell cell, FlowerbedObjectData flowerbed)
    {
      cell.Chip = new Chip(cell.Pos);
      ChipModelFlowerbed model = new ChipModelFlowerbed(cell.Chip, flowerbed.Color, flowerbed.level);
      cell.Chip.AddModel(model);
      return cell.Chip;
    }
  }
}
