/*
 * Grants the pouch's untaken rewards to player progress, then shows a RewardUI with a
 * tier-specific icon, the rewards and a tier title. It resets the model and resumes the event
 * chain when the window's callback runs.
 */
namespace SelfOrderableEventChain.Entries.MagicPouch
{
    using LoadableContent.MagicPouch;
    using UI.Common.RewardModule;
    using UI.Components.Module;

    public class MagicPouchReward : ChainEntryStandard
    {
        private readonly MagicPouchModel _model;

        public MagicPouchReward(MagicPouchModel model) : base(ChainEntryId.popup_MAGIC_POUCH_REWARD)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Rewards are applied before the camera prewarm starts, not inside its callback.
            RewardHelper.ApplyRewards(GameSession.PlayerProgress, GameSession, _model.UntakenRewards, 0, _model.ID);

            var screen = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            screen.PrewarmCamera(() =>
            {
                screen.Initialize(
                    icon: new ModuleInjection(
                        injectId: $"Assets/Events/MagicPouch/{_model.TemplateID}/Prefabs/Inject/Rewards/RewardTier{_model.Tier + 1}.prefab",
                        positionAnchorDesignId: "icon",
                        rewardsAnchorDesignId: "icon",
                        pixelsPerUnit: int.MaxValue),
                    rewards: _model.UntakenRewards,
                    callback: () =>
                    {
                        this.GameSession.EventChainManager.ResumeChain(new Resumers.StandardChainResumer());
                    })
                .SetDescription("popup.pouch.reward.title", new object[] { _model.Tier + 1 })
                .ShowWindow();

                // Reset runs inside the prewarm callback, after Initialize has received
                // UntakenRewards and ShowWindow has been called.
                _model.Reset();
            });
        }
        public override bool IsInstant() => false;
    }
}
