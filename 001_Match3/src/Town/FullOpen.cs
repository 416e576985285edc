/*
 * Town view behaviour that runs the Opened state's entry for every building view in the current
 * view, so all buildings show as opened.
 */
using Town.Buildings.View;

namespace Town
{
    public class FullOpen : TownViewBehavior
    {
        public override void Set(TownViewSystem viewSystem)
        {
            // make all elements opened 
            foreach (var buildingView in viewSystem.GetCurrent().BuildingViews.List)
            {
                new Opened(buildingView, viewSystem).OnEnter();
            }
        }
    }
}
