using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Cryptex.UI
{
    // A bubble on the cryptex progress bar: an icon at the given scale and the rewards of that step, "+" between them.
    public class RewardBubble : MonoBehaviour
    {
        public Image Icon;
        public RewardElements Rewards;

        public void Initialize(List<Reward> items, float scale)
        {
            Icon.transform.localScale = Vector3.one * scale;
            var models = new List<object>();
            foreach (Reward item in items)
            {
                if (models.Count > 0)
                    models.Add("+");
                models.Add(item);
            }
            Rewards.Spawn<object, RewardElement>(models, Rewards.GetRenderer);
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }
    }
}
