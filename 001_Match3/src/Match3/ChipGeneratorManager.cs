/*
 * Decides what a newly spawned chip should be and then builds that chip in a grid cell. The
 * constructor builds three generators from the same level structure: one by weights, one by
 * min/max quotas and one for jars. GenerateRandomChipData_OnRuntime picks a type in priority
 * order: a pending ingredient first, then a cookie quota roll, then a weighted random type. It
 * then adds modifiers through LevelInitializeHelper and reports generated ingredients and ice
 * creams back to their managers. GenerateChip turns a ChipGenerateData into chip models through
 * LogicFactory and then layers gum, block, honey and dough on top.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;
using Utils;
using Random = System.Random;


namespace Match3
{
	public class ChipGeneratorManager
	{
		public readonly GeneratorByWeights GeneratorByWeights;
		public readonly GeneratorByMinMax GeneratorByMinMax;
		public readonly GeneratorByJar    GeneratorJar;

		private readonly ILevelStructure _levelStructure;


		public ChipGeneratorManager(ILevelStructure levelStructure)
		{
			_levelStructure    = levelStructure;
			GeneratorByWeights = new GeneratorByWeights(levelStructure);
			GeneratorByMinMax  = new GeneratorByMinMax(levelStructure);
			GeneratorJar = new GeneratorByJar(levelStructure);
		}

		/// <summary>
		/// Генерация чипов для заспавнивания в грид при обработке матчей
		/// </summary>
		public ChipGenerateData GenerateRandomChipData_OnRuntime(IPoint pos)
		{
			var data = new ChipGenerateData();

			// -1 marks "no type chosen"; it remains only if GetRandomTypeByWeights itself returns
			// -1.
			data.Type = -1;

			// An ingredient wins over every other choice only when three things hold: the lower
			// ingredient manager asks for one, not all ingredients are generated yet, and the
			// ingredient search under this position (called with the argument 108) finds none.
			if (M3Core.Instance.LowerIngredientManager.NeedGenerateIngredient() &&
				!M3Core.Instance.LowerIngredientManager.IsAllIngredientsGenerated &&
				!M3Core.Instance.LowerIngredientManager.SeekIngredientUnderCell(pos.X, pos.Y, 108))
			{
				data.Type = 9;

				data.ingredient      = new IngredientObjectData();
				data.ingredient.type = 1;

				// Counted at once, so the manager's totals include this ingredient before the next
				// call to this method.
				M3Core.Instance.LowerIngredientManager.OnIngredientGenerated();
			}
			else if (M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.CheckCreateByMinMax(M3Core.Instance.Grid, MinMaxType.COOKIE))
			{
				data.Type = 8;
			}
			else
			{
				data.Type = M3Core.Instance.ChipGeneratorManager.GeneratorByWeights.GetRandomTypeByWeights();
			}

			// Modifier code 6 is excluded once the ice cream manager reports that all ice creams
			// are generated, so no more are added.
			List<int> noCreateModifiers = new List<int>();
			if (M3Core.Instance.IceCreamManager.IsAllIceCreamsGenerated)
			{
				noCreateModifiers.Add(6);
			}

			LevelInitializeHelper.GenerateRandomModifierByMinMax(M3Core.Instance.Grid, data, noCreateModifiers);

			// An Arrow modifier is counted as a generated ice cream, the same way the jar
			// generator reports its ICE_CREAM type.
			if (data.Arrow)
				M3Core.Instance.IceCreamManager.OnIceCreamGenerated();

			return data;
		}

		/// <summary>
		/// Генерация модели чипа или бонуса в ячейку
		/// </summary>
		public void GenerateChip(Grid grid, Cell cell, ChipGenerateData data)
		{
			// Dispatch is exclusive: the first matching branch creates the base chip. A gum jar
			// value (positive, or -1) therefore overrides Type entirely. Among colour chips, Bonus
			// beats Arrow, TimeBomb, Petard, MagicBall and Tornado, in that order.
			if (data.gumJar > 0 || data.gumJar == -1)
			{
				LogicFactory.CreateChipGumJar(cell, data.gumJar);
			}
			else if (Common.IsColorChipType(data.Type) || data.Bonus == BonusType.ACCUMULATED_BOMB)
			{
				if(data.Bonus != BonusType.NONE)
				{
					GenerateBonus(cell, data.Bonus, (ChipColor)data.Type);
				}
				else if (data.Arrow)
				{
					LogicFactory.CreateChipArrow(cell, (ChipColor)data.Type);
				}
				else if (data.TimeBomb)
				{
					LogicFactory.CreateChipTimeBomb(cell, (ChipColor)data.Type);
				}
				else if (data.Petard)
				{
					LogicFactory.CreateChipPetard((ChipColor)data.Type, cell);
				}
				else if (data.MagicBall)
				{
					LogicFactory.CreateChipMagicBall(cell, (ChipColor)data.Type);
				}
				else if(data.Tornado)
				{
					// Tornado creation goes through the tornado manager rather than LogicFactory.
					M3Core.Instance.OnGridStableManagers.TornadoManager.CreateTornado(cell);
				}
				else
				{
					LogicFactory.CreateChipNormalOfColor((ChipColor) data.Type, cell);
				}
			}
			else if (Common.IsCogwheel(data.Type))
			{
				LogicFactory.CreateChipCogWheel(cell);
			}
			else if (Common.IsCookie(data.Type))
			{
				int level = Common.GetCookieLevel(data.Type);
				LogicFactory.CreateChipCookie(cell, level);
			}
			else if (Common.IsUnbreakableType(data.Type))
			{
				LogicFactory.CreateChipUnbreakable(cell);
			}
			else if (Common.IsLicorice(data.Type))
			{
				int level = Common.GetLicoriceLevel(data.Type);
				LogicFactory.CreateChipLicorice(cell, level);
			}
			else if (Common.IsLicoriceStatic(data.Type))
			{
				int level = Common.GetLicoriceStaticLevel(data.Type);
				LogicFactory.CreateChipLicoriceStatic(cell, level);
			}
			else if (Common.IsVioletType(data.Type))
			{
				LogicFactory.CreateChipViolet(cell);
			}
			else if (Common.IsJarType(data.Type))
			{
				// The jar's content types come from the level structure for this cell's position,
				// not from data.
				LogicFactory.CreateJarChipInCell(
					M3Core.Instance.LevelStructure.GetJarGenerateTypes(cell.Pos.X, cell.Pos.Y), grid, cell);
			}
			else if (Common.IsSpiderWebSimple(data.Type))
			{
				LogicFactory.CreateChipSpiderWebSimple(cell);
			}
			else if (Common.IsSpiderWebMetal(data.Type))
			{
				LogicFactory.CreateChipMetalSpiderWeb(Common.GetSpiderWebMetalLevel(data.Type), cell);
			}
			else if (Common.IsSpider(data.Type))
			{
				LogicFactory.CreateChipSpider(cell);
			}
			else if (Common.IsStoneType(data.Type))
			{
				int level = Common.GetStoneLevel(data.Type);
				LogicFactory.CreateChipStone(cell, level);
			}
			else if (Common.IsChocolateType(data.Type))
			{
				int level = Common.GetChocolateLevel(data.Type);
				LogicFactory.CreateChipChocolate(cell, level);
			}
			else if (Common.IsExtraMoves(data.Type))
			{
				LogicFactory.CreateChipAddMoves(Common.GetExtraMovesLevel(data.Type), cell);
			}
			else if (Common.IsBonusBox(data.Type))
			{
				LogicFactory.CreateChipBonusBox(data.BonusBoxType, cell);
			}
			else if (Common.IsClockHost(data.Type))
			{
				LogicFactory.CreateClockHost(cell);
			}
			else if (data.Type == 127)
			{
				LogicFactory.CreateClockPart(cell);
			}
			else if (Common.IsFlowerbed(data.Type))
			{
				LogicFactory.CreateFlowerbed(cell, data.flowerbed);
			}
			else if (Common.IsIngredientType(data.Type))
			{
				if (Common.IsIngredientBee(data.ingredient.type))
				{
					LogicFactory.CreateIngredientBee(cell);
				}
				else if (Common.IsIngredientPenguin(data.ingredient.type))
				{
					LogicFactory.CreateChipIngredient(cell);
				}
			}
			else if (Common.IsDonutBox(data.DonutBox))
			{
				LogicFactory.CreateDonutBox(cell, data.DonutBox);
			}

			// Overlays are applied after the base chip exists and go onto cell.Chip, added in the
			// order gum, block, honey, dough.
			if (data.Gum > 0)
			{
				LogicFactory.AddGumModelOnTop(cell.Chip, data.Gum);
			}

			if (data.Block > 0)
			{
				LogicFactory.AddBlockModelOnTop(cell.Chip, data.Block);
			}

			if (data.Honey > 0)
			{
				LogicFactory.AddHoneyOnTop(cell.Chip, data.Honey);
			}
			
			if (data.Dough > 0)
			{
				// Dough is attached to the cell, so it can be added even when there is no chip;
				// the model check stops a chip that already carries a dough model from getting a
				// second one.
				if (cell.Chip == null || !cell.Chip.Models.Any(a => a is ChipModelDough))
				{
					LogicFactory.AddDoughOnTop(cell, data.Dough);
				}
				
			}
			// An empty cell at this point means no branch produced a chip, so the data is logged.
			if (cell.Chip == null)
				Debug.LogError(data.ToString());

		}

		/// <summary>
		/// Maps a bonus kind to its LogicFactory call and returns the created chip; any other
		/// BonusType, NONE included, throws.
		/// </summary>
		private Chip GenerateBonus(Cell cell, BonusType type, ChipColor color)
		{
			switch (type)
			{
				case BonusType.BLAST:
					return LogicFactory.CreateBonusBlastInCell(cell, color);
				case BonusType.CROSS:
					return LogicFactory.CreateBonusCrossInCell(cell, color);
				case BonusType.LIGHTNING:
					return LogicFactory.CreateBonusLightningInCell(cell, color);
				case BonusType.BOMB:
					return LogicFactory.CreateBonusBombInCell(cell, color);
				case BonusType.ACCUMULATED_BOMB:
					return LogicFactory.CreateBonusAccumulatedBombInCell(cell);
				default:
					throw new Exception("Uknown bomb type to generate: " + (int)type);
			}
		}

	}
}
