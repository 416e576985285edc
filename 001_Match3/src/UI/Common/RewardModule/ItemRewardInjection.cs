/*
 * Wraps one reward as a module injection that names the item prefab, converting the reward to its
 * short description once at construction so the module only reads the stored result.
 */
using UI.Common.RewardModule;

namespace UI.Common.RewardModule
{
    using Weldavo.Core.Common;
    using Welrafen.MCMU.GD;
    using Welrafen.MCMU.Managers;
    using UI.Components.Module;
    using Weldavo.Core.Components.Buttons;

    using Weldavo.MiscMobile.Vibration;
    
    public class ItemRewardInjection : ModuleInjection
    {
        public readonly RewardDescription Reward;

        public ItemRewardInjection(Reward reward) : base("Assets/Prefabs/UI/Reward/Item.prefab", "icon", "icon")
        {
            Reward = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT);
        }
    }
}
