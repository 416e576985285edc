using System.Collections.Generic;
using Weldavo.Core.ComponentProxy;
using UI.Common.Tooltip;

namespace UI.Modules.RewardsTooltips
{
    /// <summary>A reward tooltip made when its place is enabled; shows the rewards it is given.</summary>
    public class RewardTooltipProxy : ComponentProxy<RewardTooltip>
    {
        public void Initialize(List<Reward> rewards, string key)
        {
            Component.Initialize(rewards, key);
        }
    }
}
