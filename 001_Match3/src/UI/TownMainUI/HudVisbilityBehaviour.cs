using System.Collections.Generic;
using Events.UIEvents;

namespace UI.TownMainUI
{
    // The requests that keep the HUD shown or hidden while they last (a building opening hides it).
    public class HudVisbilityBehaviour
    {
        private readonly List<HUDUIVibilityBehavior> _behaviours = new List<HUDUIVibilityBehavior>();

        public void AddVibilityBehaviour(HUDUIVibilityBehavior behaviour)
        {
            _behaviours.Add(behaviour);
            UpdateVisibility();
        }

        public void RemoveVibilityBehaviour(HUDUIVibilityBehavior behaviour)
        {
            _behaviours.Remove(behaviour);
            UpdateVisibility();
        }

        // the HUD is shown only while none of them says not visible
        private void UpdateVisibility()
        {
            UIEventManager.OnEvent(new HudVisibilityStateChanged(_behaviours.TrueForAll(b => b.Visible)));
        }
    }
}
