using Town.Buildings.View;

namespace Town
{
    /// <summary>The world as it was before its last building was built: all buildings opened but the last.</summary>
    public class LastClosed : TownViewBehavior
    {
        public override void Set(TownViewSystem viewSystem)
        {
            var views = viewSystem.GetCurrent().BuildingViews.List;
            for (int i = 0; i < views.Count; i++)
            {
                if (i < views.Count - 1)
                    new Opened(views[i], viewSystem).OnEnter();
                else
                    new Closed(views[i], viewSystem).OnEnter();
            }
        }
    }
}
