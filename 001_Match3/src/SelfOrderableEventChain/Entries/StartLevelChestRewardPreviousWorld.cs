/*
 * Raises the same OpenSelectLevelEvent as StartLevelChestReward: Saga context, no start booster
 * and both flags true. It does so under the popup_START_LEVEL_CHEST_REWARD_PREVIOUS_WORLD id, and
 * IsInstant reports false.
 */
namespace SelfOrderableEventChain.Entries
{
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using Match3;

    internal class StartLevelChestRewardPreviousWorld : ChainEntryStandard
    {
        public StartLevelChestRewardPreviousWorld() : base(ChainEntryId.popup_START_LEVEL_CHEST_REWARD_PREVIOUS_WORLD)
        {
        }

        public override void OnEnter()
        {
            UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Saga, Welrafen.MCMU.GD.StartBoosterType.None, true));
        }

        public override bool IsInstant() => false;
    }
}
