/*
 * Chain entry that grants and shows a pending Cryptex reward. OnEnter applies the untaken reward
 * items to the player, marks them taken, then shows RewardUI with tier art chosen by the taken
 * count. Closing the popup refreshes the town label. It then either opens the outro popup when the
 * model is completed, or resumes the chain.
 */
using LoadableContent.Cryptex;
using LoadableContent.Cryptex.UI;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Entries.Expeditions;
using SelfOrderableEventChain.Resumers;
using UI;
using UI.Common.RewardModule;
using UI.Components.Module;
using Utils;

namespace SelfOrderableEventChain.Entries.Cryptex
{
    internal class CryptexReward : ChainEntryStandard
    {
        private readonly CryptexModel _model;
        
        public CryptexReward(CryptexModel model)
            : base(ChainEntryId.popup_CRYPTEX_REWARD)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            // The items are read before Take, and the same list is passed to the popup.
            var rewards = _model.UntakenReward.Items;
            RewardHelper.ApplyRewards(GameSession.PlayerProgress, GameSession, rewards, 0, _model.ID);
            
            // Take runs before the prefab path is built, so RewardTier uses the count that
            // includes this reward.
            _model.Take();

            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            ui.PrewarmCamera(() =>
            {
                ui.Initialize(
                      new ModuleInjection(
                          $"Assets/Events/Cryptex/{_model.TemplateID}/Prefabs/Inject/Reward/RewardTier{_model.TakenCount}.prefab",
                          "icon", "icon", int.MaxValue), rewards, () =>
                    {
                        UiManager.GetUI<UI.TownMainUI.TownMainUI>(false).UpdateCryptexLabel();
                        
                        // When completed, the outro popup opens and this callback does not resume
                        // the chain.
                        if (_model.Completed)
                        {
                            UiManager.CreateUI<CryptexOutroPopup>(GameSession,
                                UIPath.FromReplacedPath<CryptexOutroPopup>(
                                    "Assets/Events/Cryptex/" + _model.TemplateID + "/Prefabs/UI/", ".prefab"),
                                popup =>
                                {
                                    popup.Initialize();
                                    popup.ShowWindow();
                                });
                        }
                        else
                        {                         
                            GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
                        }
                    })
                  .ShowWindow();
            });
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
