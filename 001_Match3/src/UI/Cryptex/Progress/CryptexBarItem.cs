using System.Collections.Generic;
using Welrafen.MCMU.GD;
using UI.Modules.RewardsTooltips;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Cryptex.Progress
{
    /// A chest on the cryptex bar: its icon, its size, and the rewards its tooltip shows.
    public class CryptexBarItem : MonoBehaviour
    {
        public Image Icon;
        public RewardTooltipProxy Tooltip;

        public List<Reward> Rewards { get; private set; }

        public void Initialize(GameData gameData, List<Reward> rewards, float scale)
        {
            Rewards = rewards;
            transform.localScale = new Vector3(scale, scale, 1f);
            if (Tooltip != null)
                Tooltip.Initialize(Rewards, null);
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }
    }
}
