using System.Collections.Generic;

namespace UI.TownMainUI
{
    // The requests that keep the HUD shown or hidden while they last (a building opening hides it).
    public class HudVisbilityBehaviour
    {
        private readonly List<HUDUIVibilityBehavior> _behaviours = new List<HUDUIVibilityBehavior>();

        public void AddVibilityBehaviour(HUDUIVibilityBehavior behaviour)
        {
            _behaviours.Add(behaviour);
        }

        public void RemoveVibilityBehaviour(HUDUIVibilityBehavior behaviour)
        {
            _behaviours.Remove(behaviour);
        }
    }
}
