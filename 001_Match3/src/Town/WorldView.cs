using System;
using Town.Views;
using UnityEngine;

namespace Town
{
    /// <summary>The root of a world scene: its buildings; tells who waits for it when its scene has loaded.</summary>
    public class WorldView : MonoBehaviour
    {
        public static event Action<WorldView> event_OnLoad;

        public BuildingViews BuildingViews = new BuildingViews();

        private void Start()
        {
            event_OnLoad?.Invoke(this);
        }
    }
}
