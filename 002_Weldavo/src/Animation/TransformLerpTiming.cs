namespace Weldavo.Animation
{
    /// <summary>
    /// Where a model's flight lies on the whole animation, in units of the settings' time:
    /// it starts at Start and lands at End.
    /// </summary>
    public class TransformLerpTiming
    {
        public readonly float Start;
        public readonly float End;

        public TransformLerpTiming(float start, float end)
        {
            Start = start;
            End = end;
        }
    }
}
