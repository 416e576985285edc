namespace Town.Buildings.View
{
    /// <summary>Puts a building view into one state.</summary>
    public abstract class BuildingViewState
    {
        protected readonly BuildingView View;
        protected readonly TownViewSystem ViewSystem;

        protected BuildingViewState(BuildingView view, TownViewSystem viewSystem)
        {
            View = view;
            ViewSystem = viewSystem;
        }

        public abstract void OnEnter();
    }
}
