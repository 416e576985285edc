namespace UI.Common.RewardModule
{
    using UI.Components.Module;

    // The chest of the given kind shown above a reward list (the chest prefab animates by itself).
    public class ChestRewardInjection : ModuleInjection
    {
        public ChestRewardInjection(ChestType type) : base($"Assets/Prefabs/UI/Reward/Chest{type}.prefab", "icon", "icon")
        {
        }
    }
}
