namespace Weldavo.Core.ComponentProxy.Common.Toggle
{
    public static class ToggableExtensions
    {
        /// <summary>Switches the toggle to the other state.</summary>
        public static void Invert(this IToggable toggable)
        {
            toggable.SetValue(!toggable.IsSelected());
        }
    }
}
