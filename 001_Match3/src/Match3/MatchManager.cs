using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Ищет матчи на поле: линии из 3, 4, 5+ фишек одного цвета и их пересечения (кресты), и запускает HandleMatch*.
    /// </summary>
    public class MatchManager
    {
        public readonly List<MatchReasonBase> NeedCheckMatchReasons = new List<MatchReasonBase>();

        public void Update()
        {
            if (NeedCheckMatchReasons.Count == 0)
                return;

            var reasons = new List<MatchReasonBase>(NeedCheckMatchReasons);
            NeedCheckMatchReasons.Clear();
            if (!reasons.Exists(r => r.CanCheckNow()))
                return;

            foreach (var match in GetAllMatchesOnGrid(reasons))
            {
                M3Core.Instance.LevelTasksProgress.OnMatch(match);
                M3Core.Instance.ProcessManager.StartLogicProcess(CreateHandleMatchProcess(match));
            }
        }

        private static LogicProcessBase CreateHandleMatchProcess(MatchInfo match)
        {
            switch (match.Type)
            {
                case MatchType.Match3: return new HandleMatch3_LogicProcess(match);
                case MatchType.Match4: return new HandleMatch4_LogicProcess(match);
                case MatchType.Match5l: return new HandleMatch5_LogicProcess(match);
                case MatchType.MatchCross: return new HandleMatchCross_LogicProcess(match);
                default: throw new Exception("Unknown match type: " + match.Type);
            }
        }

        public List<MatchInfo> GetAllMatchesOnGrid()
        {
            return GetAllMatchesOnGrid(null);
        }

        // линии одного цвета, имеющие общую клетку, - один матч: 5+ в линию, иначе крест, иначе 4 или 3
        private List<MatchInfo> GetAllMatchesOnGrid(List<MatchReasonBase> reasons)
        {
            var groups = new List<List<MatchInfo>>();
            foreach (var line in FindMatchedLines())
            {
                var group = new List<MatchInfo> { line };
                for (int i = groups.Count - 1; i >= 0; i--)
                {
                    if (groups[i][0].MatchingValue == line.MatchingValue && groups[i].Exists(l => Intersect(l, line)))
                    {
                        group.AddRange(groups[i]);
                        groups.RemoveAt(i);
                    }
                }
                groups.Add(group);
            }

            var result = new List<MatchInfo>();
            foreach (var group in groups)
            {
                var points = new List<IPoint>();
                group.ForEach(l => l.Points.ForEach(p => { if (!points.Contains(p)) points.Add(p); }));

                MatchType type;
                if (group.Exists(l => l.Points.Count >= 5))
                    type = MatchType.Match5l;
                else if (group.Count > 1)
                    type = MatchType.MatchCross;
                else
                    type = group[0].Type;

                IPoint main = GetMainPoint(group, points, reasons);
                result.Add(new MatchInfo(type, points, main, group[0].MatchingValue));
            }
            return result;
        }

        // клетка, куда игрок сдвинул фишку; иначе пересечение линий; иначе фишка, сдвинувшаяся последней
        private static IPoint GetMainPoint(List<MatchInfo> group, List<IPoint> points, List<MatchReasonBase> reasons)
        {
            if (reasons != null)
            {
                foreach (var p in points)
                {
                    if (reasons.Exists(r => r.IsPreferredMainPoint(p)))
                        return p;
                }
            }

            if (group.Count > 1)
            {
                foreach (var p in points)
                {
                    if (group.FindAll(l => l.Points.Contains(p)).Count > 1)
                        return p;
                }
            }

            IPoint main = points[points.Count / 2];
            int lastMove = int.MinValue;
            foreach (var p in points)
            {
                var chip = M3Core.Instance.Grid.GetCell(p.X, p.Y).Chip;
                if (chip.LastTimeChangePos > lastMove)
                {
                    lastMove = chip.LastTimeChangePos;
                    main = p;
                }
            }
            return main;
        }

        private static bool Intersect(MatchInfo a, MatchInfo b)
        {
            return a.Points.Exists(b.Points.Contains);
        }

        // все линии из 3+ фишек одного цвета, которые можно сматчить сейчас
        public List<MatchInfo> FindMatchedLines()
        {
            var grid = M3Core.Instance.Grid;
            var lines = new List<MatchInfo>();
            FindLines(grid.Width, grid.Height, (along, across) => new IPoint(along, across), lines);
            FindLines(grid.Height, grid.Width, (along, across) => new IPoint(across, along), lines);
            return lines;
        }

        private static void FindLines(int length, int count, Func<int, int, IPoint> toPoint, List<MatchInfo> result)
        {
            for (int across = 0; across < count; across++)
            {
                int start = 0;
                while (start < length)
                {
                    int value = GetMatchingValue(toPoint(start, across));
                    int end = start + 1;
                    while (value >= 0 && end < length && GetMatchingValue(toPoint(end, across)) == value)
                        end++;

                    if (value >= 0 && end - start >= 3)
                    {
                        var points = new List<IPoint>();
                        for (int i = start; i < end; i++)
                            points.Add(toPoint(i, across));
                        var type = points.Count >= 5 ? MatchType.Match5l : points.Count == 4 ? MatchType.Match4 : MatchType.Match3;
                        result.Add(new MatchInfo(type, points, points[points.Count / 2], value));
                    }
                    start = end;
                }
            }
        }

        private static int GetMatchingValue(IPoint pos)
        {
            var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
            if (cell == null || cell.Chip == null || !cell.Chip.CanBeMatchedNow())
                return -1;
            return cell.Chip.GetMatchingValue();
        }
    }
}
