/*
 * Event chain entry that grants the first untaken cryptex reward, marks it taken and shows it in
 * RewardUI. Closing that window opens the cryptex outro when the model is completed; otherwise it
 * resumes the chain.
 */
using System.Collections.Generic;
using LoadableContent.CryptexGD;
using UI;
using UI.Cryptex;
using UI.Prize;
using UI.TownMainUI;

namespace SelfOrderableEventChain.Entries
{
    class CryptexTownReward  : ChainEntryStandard
    {
        readonly CryptexModel _model;

        public CryptexTownReward(CryptexModel model)
            : base(ChainEntryId.popup_CRYPTEX_REWARD)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            var rewards = _model.FirstNotTaken().Rewards as List<Reward>;
            // The rewards are applied and Take(1) runs before any window is created.
            RewardHelper.ApplyRewards(GameSession.PlayerProgress, GameSession.GameData, rewards, false, true, _model.ID);
            _model.Take(1);

            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            ui.PrewarmCamera(() =>
            {
                // TakenCount is read after Take(1), so TakenCount - 1 picks the gift for the entry
                // just taken; a TakenCount of 3 uses Gifts[2].
                ui.Initialize(RewardUI.Gifts[_model.TakenCount - 1], rewards, () =>
                {
                    UiManager.GetUI<TownMainUI>(false).UpdateCryptexLabel();
                    if (_model.Completed)
                    {
                        // This branch returns without resuming the chain; only the other branch
                        // resumes it.
                        UiManager.GetOrCreateUi<CryptexOutroUI>(GameSession).Initialize().ShowWindow();
                        return;
                    }

                    GameSession.EventChainManager.ResumeChain(new Resumers.StandardChainResumer());

                }).ShowWindow();
            });
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
