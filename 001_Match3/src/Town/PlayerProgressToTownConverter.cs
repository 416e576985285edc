/*
 * Converts a zero-based level index into display numbers. With index 23 and fraction 10, FromIndex
 * is 2 and FromIndexAsView is 3, while CurrentIndexAsView is 24.
 */
namespace Town
{
	public class PlayerProgressToTownConverter
	{
		private readonly int _currentLevelIndex;
		private readonly int _fraction;

		public PlayerProgressToTownConverter(int currentLevelIndex, int fraction = 10)
		{
			_currentLevelIndex = currentLevelIndex;
			_fraction = fraction;
		}

		public int CurrentIndex()
		{
			return _currentLevelIndex;
		}

		public int CurrentIndexAsView()
		{
			return CurrentIndex() + 1;
		}

		public int FromIndex()
		{
			return _currentLevelIndex / _fraction;
		}

		public int FromIndexAsView()
		{
			return FromIndex() + 1;
		}
	}
}
