/*
 * One drop entry: either an expedition resource with a count of at least 1, or a standard reward.
 * The inspector shows the resource fields only while the reward type is None, shows the reward
 * only while the resource type is None, and warns when the resource type is empty.
 */
using Welrafen.MCMU.GD;
using LoadableContent.Expeditions.Resources;
using Sirenix.OdinInspector;

namespace Expeditions.Resources
{
    [System.Serializable]
    public class Drop
    {
        [ShowIf("IsExpeditionResourceVisible")]
        [InfoBox("Type is empty", InfoMessageType.Warning, VisibleIf="IsInfoVisible")]
        public ExpeditionResource Type;
        
        private bool IsInfoVisible()
        {
            return Type == ExpeditionResource.None;
        }
        
        private bool IsRewardVisible()
        {
            return Type == ExpeditionResource.None;
        }
        
        private bool IsExpeditionResourceVisible()
        {
            return StandardReward.Type == RewardType.None;
        }
        
        [ShowIf("IsExpeditionResourceVisible")]
        [MinValue(1)]
        public int Count = 1;
        
        [ShowIf("IsRewardVisible")]
        public Reward StandardReward = new Reward();
    }
}
