/*
 * Chain entry that shows the Confectum reward popup. The reward art prefab path is built from the
 * model's template id and tier. The popup gets an empty reward list, and closing it resumes the
 * chain with a StandardChainResumer.
 */
using LoadableContent.Confectum;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;
using UI;
using UI.Common.RewardModule;
using UI.Components.Module;

namespace SelfOrderableEventChain.Entries.Confectum
{
    public class ConfectumReward : ChainEntryStandard
    {
        private readonly ConfectumModel _model;
        
        public ConfectumReward(ConfectumModel model)
            : base(ChainEntryId.popup_CONFECTUM_REWARD)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            var rewardUI = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            // The popup is initialized and shown only after its camera is prewarmed.
            rewardUI.PrewarmCamera(() =>
            {
                rewardUI.Initialize(
                            new ModuleInjection(
                    $"Assets/Events/Confectum/{_model.TemplateID}/Prefabs/Inject/Reward/Confectum_{_model.Tier}.prefab",
                    "icon", "icon", int.MaxValue), new(), () =>
                {
                    GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
                })
                  .SetDescription("popup.confectum.reward.title")
                  .ShowWindow();
            });
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
