// Stand-in for DOTween (DG.Tweening): the control extension methods the game calls on tweens (Kill, Complete,
// IsActive, IsComplete, ElapsedDirectionalPercentage).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween (calling OnKill); complete: sends it to its end first (calling OnComplete).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.Kill(complete);
        }

        /// <summary>Sends the tween to its end, calling OnComplete (not for infinite loops).</summary>
        public static void Complete(this Tween t)
        {
            if (t == null) return;
            t.Complete();
        }

        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
    }
}
