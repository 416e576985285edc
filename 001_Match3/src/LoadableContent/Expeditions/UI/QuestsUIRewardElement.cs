/*
 * One reward marker on the quests progress track, bound to a single RewardConfig through
 * Initialize. UpdateInfo ignores calls for any other config. It shows progress when asked or when
 * this is the last element, and hides the whole element once the reward is gained. Clicks are
 * passed to the onClick subscriber along with this element.
 */
using System;
using Expeditions.Narrative.Quests;
using TMPro;
using UnityEngine;
using Utils;

namespace LoadableContent.Expeditions.UI
{
    public class QuestsUIRewardElement : MonoBehaviour
    {
        [SerializeField] private GameObject      progress;
        [SerializeField] private TextMeshProUGUI lbl_progress;
        [SerializeField] private RectTransform   visualCenter;

        public Action<QuestsUIRewardElement> onClick;
        
        public RewardConfig RewardsConfig { get; private set; }
        
        public RectTransform tooltipPos;

        public bool IsLast;
        
        public void Initialize(RewardConfig rewardsConfig)
        {
            RewardsConfig = rewardsConfig;
        }
        
        public void UpdateInfo(RewardConfig rewardConfig,int points,bool isGained,bool showProgress)
        {
            // Compared by reference, so only the exact config given to Initialize updates this
            // element.
            if(RewardsConfig != rewardConfig)
                return;

            SetProgressActive(showProgress || IsLast);
            
            // The last element without progress shows only the required points, for example "30"
            // instead of "12/30".
            if (!showProgress && IsLast)
                lbl_progress.text = rewardConfig.Points.ToString();
            else SetPoints(points);

            if(isGained)
                gameObject.SetActive(false);
        }

        public void SetPoints(int points)
        {
            // With 12 points and a config needing 30, this shows "12/30".
            lbl_progress.text = points + "/"+ RewardsConfig.Points;
        }

        private void SetProgressActive(bool isActive)
        {
            progress.SetActive(isActive);
        }
        
        [UICallback]
        public void OnClick()
        {
            onClick.CallSafe(this);
        }

        public RectTransform GetVisualCenter() => visualCenter;
    }
}
