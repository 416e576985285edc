using Match3;
using UnityEngine;

public static class LDDirectionExtensions
{
    /// <summary>The side a screen drag points to: the larger axis wins; screen up is the grid's TOP (smaller Y).</summary>
    public static Direction ToDirection(this Vector3 delta)
    {
        if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
        {
            return delta.x >= 0f ? Direction.RIGHT : Direction.LEFT;
        }
        return delta.y > 0f ? Direction.TOP : Direction.DOWN;
    }
}
