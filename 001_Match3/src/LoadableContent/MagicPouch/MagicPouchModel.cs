/*
 * Runs the pouch over match-3 levels, using the saved data for state, the config for rewards and
 * the tracker for analytics. Each level start raises the tier by one and each win lowers it by
 * one, so a win keeps the tier and a loss leaves it one higher. After a win the pouch either
 * stores rewards for the current tier or resets to tier 0 on the next pack. Every change is saved
 * to player progress right away. The model also supplies the widget, the popup and the module
 * injections for the level select and victory screens.
 */
using System.Collections.Generic;
using LoadableContent.Puzzle.Logic;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.MagicPouch.UI;
using Match3;
using UI;
using UI.Components.Module;
using Utils;

namespace LoadableContent.MagicPouch
{
    public class MagicPouchModel : LCModel
    {
        public MagicPouchTracker Tracker { get; }
        
        public MagicPouchModel(GameSession session, LCData data, IManifestEntry entry) : base(session, data, entry)
        {
            Sender = new MPEventSender(session, data);
            Tracker = new MagicPouchTracker(session.BGSEventDispatcher.BGS);
        }
        
        private MagicPouchConfig MagicPouchConfig => Config as MagicPouchConfig;
        private MagicPouchData MagicPouchData => Data as MagicPouchData;

        public int Level => GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1;
        /// <summary>
        /// The Level of the config entry that covers the player's level, not the player's level
        /// itself.
        /// </summary>
        public int Kind => MagicPouchConfig.GetRewardConfig(Level).Level;
        public int Tier => MagicPouchData.Tier;
        public int Pack => MagicPouchData.Pack;
        /// <summary>
        /// Null when the tier is above MIN_TIER; otherwise these are the rewards the next win would
        /// give.
        /// </summary>
        public List<Reward> CurrentRewards => MagicPouchData.IsAvailable ? MagicPouchConfig.GetReward(Level, Tier, Pack) : null;
        public List<Reward> UntakenRewards => MagicPouchData.Rewards;
        public override bool TutorialComplete => GameSession.PlayerProgress.MagicPouch.TutorialComplete;
        public bool Autoshow => MagicPouchData.Autoshow;
        public bool Warning => Tier <= 3;

        public void Show()
        {
            var model = this;
            
            // The popup is built asynchronously, so the autoshow flag is cleared and saved only
            // once the callback runs.
            UiManager.CreateUI<MagicPouchInfoPopup>(GameSession, 
                UIPath.FromReplacedPath<MagicPouchInfoPopup>($"Assets/Events/MagicPouch/{TemplateID}/Prefabs/UI/", ".prefab"), popup =>
            {
                MagicPouchData.Autoshow = false;
                
                popup.Initialize(model);
                popup.ShowWindow();
                GameSession.PlayerProgress.SavePlayerProgress();
            });
        }
        
        public override void OnLevelStart(Match3ContextBase context)
        {
            // Raises the tier before play, so leaving the level without a win keeps the higher
            // tier. Example: tier 0 becomes 1 at start and goes back to 0 on a win.
            MagicPouchData.Dec();
            GameSession.PlayerProgress.SavePlayerProgress();
        }
        
        public override void OnLevelWin(Match3ContextBase context)
        {
            // Undoes the raise from OnLevelStart. Example: tier 3 became 4 at start, so the win
            // lowers it to 3, which is not available and leads to a reset.
            MagicPouchData.Inc();
            
            if (MagicPouchData.IsAvailable)
            {
                // CurrentRewards is read after the tier change, so the rewards stored are those
                // for the tier the player keeps.
                MagicPouchData.Win(CurrentRewards);
                Tracker.TrackRewards(this, context);
            }
            else
            {
                // Sends the pouch back to tier 0 and moves to the next pack, with no reward.
                MagicPouchData.Reset(MagicPouchConfig.GetRewardAmount(Level));
            }

            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void Reset()
        {
            MagicPouchData.Reset(MagicPouchConfig.GetRewardAmount(Level));
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void CompleteTutorial()
        {
            GameSession.PlayerProgress.MagicPouch.TutorialComplete = true;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public override ModuleInjection GetWidget()
        {
            return new MagicPouchWidgetInjection(this, "MagicPouchWidget", "main_widgets");
        }

        /// <summary>
        /// The level select screen shows what the next win would give, and the victory screen shows
        /// the rewards stored by the last win. Other screens, or an unavailable pouch, get no
        /// module.
        /// </summary>
        public ModuleInjection GetInjection(UiBase target)
        {
            if (MagicPouchData.IsAvailable)
            {
                switch (target)
                {
                    case global::UI.SelectLevelUI.SelectLevelUI _:
                        return new UI.MagicPouchModuleInjection(this, CurrentRewards, "MagicPouchModule", "magic_pouch");
                    
                    case global::UI.VictoryUI.VictoryUI _:
                        return new UI.MagicPouchModuleInjection(this, UntakenRewards, "MagicPouchModule", "magic_pouch");
                }
            }

            return null;
        }

        public IconConfig GetIconConfig(int tier)
        {
            // The tier is used directly as a list index, so Icons needs an entry for every tier
            // that is shown.
            return MagicPouchConfig.Icons[tier];
        }
    }
}
