/*
 * Builds the chip data that a jar spawner produces on each spawn. GetRandomChipFromJar first asks
 * ShouldCreateIngredient whether this spawn must be an ingredient. If not, it rolls the level's
 * jar probability and picks one of the spawner's allowed special types. A weighted random colour
 * is always rolled first, and the special type then either replaces the type or sets a bonus or
 * modifier flag on top of it. Ingredient and ice cream spawns are reported to their managers as
 * they are made.
 */
using System;
using System.Collections.Generic;
using Utils;
using UnityEngine;

namespace Match3
{
	public class GeneratorByJar
	{
		/// <summary>
		/// Read as a percentage: 25 becomes 0.25 when rolled.
		/// </summary>
		private readonly int                             _jarPropability;
		private readonly Dictionary<ChipColor, float>    _colorsWeights;
		private readonly IMatch3LevelParameters _gameParams;

		/// <summary>
		/// Shared by every jar this instance serves; once any of them spawns an ingredient, the
		/// fallback first-spawn rule in ShouldCreateIngredient no longer applies.
		/// </summary>
		private bool firstIngredientGeneratedByJar = false;

		public GeneratorByJar(ILevelStructure levelStructure)
		{
			_jarPropability = levelStructure.GetJarProbability();
			_colorsWeights = levelStructure.GetAvailableColorsByWeights();
			_gameParams = levelStructure.GetParams();
		}

		public ChipGenerateData GetRandomChipFromJar(TunerBornJar tuner)
		{
			JarGenerateType typeToGenerate;
			bool createSpecialChip;
			if (ShouldCreateIngredient(tuner))
			{
				typeToGenerate = JarGenerateType.INGRIDIENT_CAT;
				createSpecialChip = true;
			}
			else
			{
				// The special roll happens before the type list is filtered; it is dropped only
				// when no type is left.
				createSpecialChip = M3Core.Instance.Random.GetBoolRandom(_jarPropability / 100f);
				// Copied so that removing entries does not change the tuner's own list.
				List<JarGenerateType> typesToGen = new List<JarGenerateType>(tuner.TypesToGenerate);
				typesToGen.Remove(JarGenerateType.INGRIDIENT_CAT);
				// Delete Ice Cream if they are all generated
				if (M3Core.Instance.IceCreamManager.IsAllIceCreamsGenerated)
				{
					typesToGen.Remove(JarGenerateType.ICE_CREAM);
				}
				if (typesToGen.Count == 0)
				{
					createSpecialChip = false;
					typeToGenerate = JarGenerateType.NONE;
				}
				else
				{
					typeToGenerate = M3Core.Instance.Random.GetRandomElement(typesToGen);
				}
			}

			ChipGenerateData data = new ChipGenerateData();
			data.Type = (int)M3Core.Instance.Random.GetRandomWithWeight(_colorsWeights);

			// Colours used by flowerbeds are rerolled until a non-flowerbed colour comes up.
			if (_gameParams.flowerbedColors != null)
			{
				while (_gameParams.flowerbedColors.Contains(data.Type))
				{
					data.Type = (int) M3Core.Instance.Random.GetRandomWithWeight(_colorsWeights);
				}
			}

			// Bonus and modifier cases keep the rolled colour; the cookie, licorice and ingredient
			// cases replace Type with their own type code.
			if (createSpecialChip)
			{
				switch (typeToGenerate)
				{
					case JarGenerateType.COOKIE:
						data.Type   = 8;
						break;
					case JarGenerateType.LICORICE:
						data.Type = 13;
						break;
					case JarGenerateType.INGRIDIENT_CAT:
						data.Type = 9;
						data.ingredient      = new IngredientObjectData();
						data.ingredient.type = 1;

						M3Core.Instance.LowerIngredientManager.OnIngredientGenerated();
						break;
					case JarGenerateType.BOMB_BONUS:
						data.Bonus = BonusType.BOMB;
						break;
					case JarGenerateType.CROSS_BONUS:
						data.Bonus = BonusType.CROSS;
						break;
					case JarGenerateType.GENERATOR:
						// GENERATOR jars must spawn through the common born path, so reaching this
						// case throws.
						throw new Exception("Must be common born! Not GeneratorByJar");
					case JarGenerateType.BLAST_BONUS:
						data.Bonus = BonusType.BLAST;
						break;
					case JarGenerateType.GUM:
						data.Gum = 1;
						break;
					case JarGenerateType.GUM_2:
						data.Gum = 2;
						break;
					case JarGenerateType.BIRD_BONUS:
						data.Petard = true;
						break;
					case JarGenerateType.ICE_CREAM:
						data.Arrow = true;
						M3Core.Instance.IceCreamManager.OnIceCreamGenerated();
						break;
					default:
						throw new ArgumentOutOfRangeException("Unknown jar generate type: " + typeToGenerate);
				}
			}

			return data;
		}

        /// <summary>
        /// Returns true when this spawn should be an ingredient, and never when an ingredient is
        /// already found under the jar. A first spawn is forced when the manager asks for a jar
        /// ingredient, or when this generator has made none and no penguin is on the grid.
        /// Otherwise jarIngredientProbability is compared with NextRange(0, 100); for example, 30
        /// against a roll of 42 gives no ingredient.
        /// </summary>
        private bool ShouldCreateIngredient(TunerBornJar tuner)
        {
            bool shouldCreateIngredient = false;

            if (tuner.TypesToGenerate.Contains(JarGenerateType.INGRIDIENT_CAT) &&
                !M3Core.Instance.LowerIngredientManager.IsAllIngredientsGenerated)
            {
                bool seekPenguin = M3Core.Instance.LowerIngredientManager.SeekIngredientUnderCell(tuner.Pos.X, tuner.Pos.Y, _gameParams.jarIngredientDeepSensor);

                bool penguinFirstSpawn;
                if (M3Core.Instance.LowerIngredientManager.NeedGenerateIngredientByJar() && !seekPenguin)
                {
                    penguinFirstSpawn = true;
                }
                else
                {
                    penguinFirstSpawn = !firstIngredientGeneratedByJar &&
                                        M3Core.Instance.Grid.CountChipsByFunc(a => a.Properties.HasIngredientPenguin) == 0;
                }

                if ((penguinFirstSpawn || _gameParams.jarIngredientProbability >= M3Core.Instance.Random.NextRange(0, 100)) && !seekPenguin)
                {
                    firstIngredientGeneratedByJar = true;
                    shouldCreateIngredient = true;
                }
            }

            return shouldCreateIngredient;
        }
	}
}
