using System;
using System.Collections.Generic;
using Town.Buildings.View;

namespace Town.Views
{
    /// <summary>The building views of a world, in building order.</summary>
    [Serializable]
    public class BuildingViews
    {
        public List<BuildingView> List = new List<BuildingView>();
    }
}
