/*
 * Tells whether the level configuration defines anything at a cell in its colour, modifier,
 * special, jar, flowerbed or firefly pattern.
 */
namespace Match3
{
    public static class GridConfigHelper
    {
		/// <summary>
		/// k is the row and j the column, and every pattern is indexed [column, row]. Absent
		/// patterns and default values (-1 for colours, 0 for the other int patterns, a null jar,
		/// an empty flowerbed string) all count as nothing there.
		/// </summary>
		public static bool IsPieceInConfig(IMatch3LevelParameters gameParams, int k, int j)
		{
			if (  !ConfigParamPresent(gameParams.colorPattern, j, k, -1)
				&&!ConfigParamPresent(gameParams.modifiersPattern, j, k, 0)
				&&!ConfigParamPresent(gameParams.specialsPattern, j, k, 0)
				&& (gameParams.jarData == null || gameParams.jarData[j, k] == null)
				&& !ConfigParamPresent(gameParams.flowerbedPattern, j, k)
				&& !ConfigParamPresent(gameParams.fireflyPattern, j, k, 0))
			{
				return false;
			}
			return true;
		}

		private static bool ConfigParamPresent(int[,] arr, int i, int j, int defaultVal)
		{
			return arr != null && arr[i, j] != defaultVal;
		}

		private static bool ConfigParamPresent(string[,] arr, int i, int j)
		{
			return arr != null && !string.IsNullOrEmpty(arr[i, j]);
		}
    }
}
