using UnityEngine;
using Xunit;

public class BezierHelperTests
{
    [Fact]
    public void FlightPathStartsAndEndsAtItsPointsAndArcsByTheHeight()
    {
        var path = new BezierHelper(new Vector3(0, 0, 0), new Vector3(10, 0, 0), 0.5f, 0.5f, false);

        Assert.Equal(new Vector3(0, 0, 0), path.GetPos(0f));
        Assert.Equal(new Vector3(10, 0, 0), path.GetPos(1f));
        Assert.Equal(2.5f, path.GetPos(0.5f).y, 3);

        var down = new BezierHelper(new Vector3(0, 0, 0), new Vector3(10, 0, 0), 0.5f, 0.5f, true);
        Assert.Equal(-2.5f, down.GetPos(0.5f).y, 3);
    }
}
