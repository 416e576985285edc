using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Map.PathFinding;
using Xunit;

public class ExpeditionsTests
{
    private static readonly HashSet<GridPosition> Wall = new HashSet<GridPosition>
    {
        new GridPosition(2, 0), new GridPosition(2, 1), new GridPosition(2, 2), new GridPosition(2, 3)
    };

    private static bool Walkable(GridPosition p) => p.X >= 0 && p.Y >= 0 && p.X < 6 && p.Y < 6 && !Wall.Contains(p);

    [Fact]
    public void CharacterPathGoesAroundBlockedCellsStepByStep()
    {
        var path = PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(4, 0), Walkable, 20);

        Assert.Equal(new GridPosition(0, 0), path[0]);
        Assert.Equal(new GridPosition(4, 0), path[path.Count - 1]);
        Assert.DoesNotContain(path, Wall.Contains);
        for (int i = 1; i < path.Count; i++)
            Assert.True(GridPosition.Distance(path[i - 1], path[i]) < 1.5f);
    }

    [Fact]
    public void NoPathWhenTheTargetIsFartherThanTheAllowedLength()
    {
        Assert.Null(PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(4, 0), Walkable, 3));
    }
}
