/*
 * Picks a random chip type with probability proportional to per-type weights from the level. The
 * weights cover the available colours plus type codes 7 and 25, which take the unbreakable and
 * violet weights. Flowerbed colours are always excluded from the draw, in addition to any types
 * the caller excludes.
 */
using System.Collections.Generic;
using Utils;

namespace Match3
{
	public class GeneratorByWeights
	{
		private readonly Dictionary<int, float> _typesByWeights;
		/// <summary>
		/// Sum of all weights, computed once; excluded weights are subtracted on each call.
		/// </summary>
		private readonly float                  _sumWeights;
        private readonly List<int>              _flowerbedsColors;

		public GeneratorByWeights(ILevelStructure levelStructure)
		{
			_typesByWeights = new Dictionary<int, float>();

			foreach (var chipType in levelStructure.GetAvailableColorsByWeights())
			{
				_typesByWeights[(int)chipType.Key] = chipType.Value;
			}

			_typesByWeights[7] = levelStructure.GetUnbreakableWeight();
			_typesByWeights[25] = levelStructure.GetVioletGenWeight();

			foreach (var value in _typesByWeights)
			{
				_sumWeights += value.Value;
			}

		    _flowerbedsColors = levelStructure.GetParams().flowerbedColors;
		}

		/// <returns>-1 if no color generated</returns>
		public int GetRandomTypeByWeights(List<int> excludedTypes = null)
		{
		    if(_flowerbedsColors != null)
		    {
		        // Copies the caller's list so that adding flowerbed colours does not change it.
		        excludedTypes = excludedTypes == null ? new List<int>() : new List<int>(excludedTypes);
		        foreach (int flowerbedColor in _flowerbedsColors)
		        {
		            if (!excludedTypes.Contains(flowerbedColor))
		            {
		                excludedTypes.Add(flowerbedColor);
		            }
		        }
		    }

			float currentSum = 0;
			float sumWeights = _sumWeights;
			if (excludedTypes != null)
			{
				foreach (int excludedType in excludedTypes)
				{
					sumWeights -= GetWeightOfType(excludedType);
				}
			}

			// Walks the types in dictionary order, adding weights until the running sum reaches
			// the random value. Example: weights 1, 2, 1 and a draw of 2.5 give running sums 1 and
			// 3, so the second type is chosen; excluded types add 0.
			float randomValue = Utils.RandomUtils.RandomFromRange(M3Core.Instance.Random, 0, sumWeights);

			foreach (KeyValuePair<int, float> pair in _typesByWeights)
			{
				float currentWeight = pair.Value;
				if (excludedTypes != null && excludedTypes.Contains(pair.Key))
				{
					currentWeight = 0;
				}
				currentSum += currentWeight;
				if (currentSum >= randomValue)
				{
					return pair.Key;
				}
			}

			return -1;
		}

		private float GetWeightOfType(int type)
		{
			if (_typesByWeights.TryGetValue(type, out float retValue))
			{
				return retValue;
			}

			return 0;
		}
	}
}
