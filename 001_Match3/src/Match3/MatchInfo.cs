using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Найденный матч: его вид, клетки, главная клетка (где рождается бонус) и цвет (MatchingValue фишек).
    /// </summary>
    public class MatchInfo
    {
        public readonly MatchType Type;
        public readonly List<IPoint> Points;
        public readonly IPoint MainPoint;
        public readonly int MatchingValue;

        public MatchInfo(MatchType type, List<IPoint> points, IPoint mainPoint, int matchingValue)
        {
            Type = type;
            Points = points;
            MainPoint = mainPoint;
            MatchingValue = matchingValue;
        }
    }
}
