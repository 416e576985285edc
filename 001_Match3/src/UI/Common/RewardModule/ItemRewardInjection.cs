using Game.Features.Profile.Calculator.Characteristics;
using UI.Common.RewardModule;
using UI.Common.RewardModule.Views;

namespace UI.Common.RewardModule
{
    using Weldavo.Core.Common;
    using Welrafen.MCMU.GD;
    using Welrafen.MCMU.Managers;
    using UI.Components.Module;
    using Weldavo.Core.Components.Buttons;

    using Game.Features.Retention;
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
