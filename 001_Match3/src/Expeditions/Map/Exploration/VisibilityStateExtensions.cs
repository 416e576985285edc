
/*
 * Predicates deciding whether a VisibilityState counts as seen; Exploration uses IsVisible to test
 * blocker neighbours.
 */
namespace Expeditions.Map.Exploration
{
    public static class VisibilityStateExtensions
    {
        public static bool IsVisible(this VisibilityState state)
        {
            return state == VisibilityState.StartPosition ||
                    state == VisibilityState.Visible;
        }

        /// <summary>
        /// Broader than IsVisible: it also accepts SubVisible.
        /// </summary>
        public static bool IsVisibleAnyway(this VisibilityState state)
        {
            return state == VisibilityState.StartPosition ||
                   state == VisibilityState.Visible ||
                   state == VisibilityState.SubVisible;
        }
    }
}
