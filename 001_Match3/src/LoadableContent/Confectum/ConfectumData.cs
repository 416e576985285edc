/*
 * Tracks the player's Confectum tier across levels. ConfectumData is the persisted record of the
 * tier and the autoshow flag. ConfectumModel copies that tier at level start, raises it on a win
 * and resets it on a loss. After each step it sends the matching analytics record through
 * ConfectumTracker. The model also serves tier-indexed rewards, settings and icons from the
 * config, and it opens the info popup and supplies UI injections.
 */
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;
using LoadableContent.Core;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;

namespace LoadableContent.Confectum
{
    public class ConfectumData : LCData
    {
        /// <summary>
        /// The tier is capped at this value, so config lists indexed by Tier (Rewards, Settings)
        /// need at least MAX_TIER + 1 entries to cover every reachable tier.
        /// </summary>
        public const int MAX_TIER = 3;

        public int Tier;
        /// <summary>
        /// Stays true until Show opens the popup once.
        /// </summary>
        public bool Autoshow = true;

        public ConfectumData(string id, DistributionData distribution) : base(id, distribution)
        {
        }
    }

    public class ConfectumModel : LCModel
    {
        public int Tier;

        /// <summary>
        /// Tier before the last win or loss, kept alongside the new Tier after a result.
        /// </summary>
        public int Prev;

        public ConfectumModel(GameSession session, LCData data, IManifestEntry entry) : base(session, data, entry)
        {
            Tracker = new ConfectumTracker(session.BGSEventDispatcher.BGS);
            Tier = ConfectumData.Tier;
        }

        private ConfectumConfig ConfectumConfig => Config as ConfectumConfig;
        private ConfectumData ConfectumData => Data as ConfectumData;

        public RewardConfig RewardConfig => ConfectumConfig.Rewards[Tier];
        public Settings Settings => ConfectumConfig.Settings[Tier];
        public ConfectumTracker Tracker { get; }
        public override bool TutorialComplete => GameSession.PlayerProgress.Confectum.TutorialComplete;
        public bool Autoshow => ConfectumData.Autoshow;

        public void Show()
        {
            var model = this;
            UiManager.CreateUI<UI.ConfectumInfoPopup>(GameSession,
                Utils.UIPath.FromReplacedPath<UI.ConfectumInfoPopup>(
                    "Assets/Events/Confectum/" + TemplateID + "/Prefabs/UI/", ".prefab"), ui =>
                {
                    // The flag is cleared and progress saved only inside the creation callback, so
                    // a popup that never gets created leaves autoshow on.
                    ConfectumData.Autoshow = false;
                    ui.Initialize(model);
                    ui.ShowWindow();
                    GameSession.PlayerProgress.SavePlayerProgress(false);
                });
        }

        public void CompleteTutorial()
        {
            GameSession.PlayerProgress.Confectum.TutorialComplete = true;
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        public override void OnLevelStart(global::Match3.Match3ContextBase context)
        {
            // The stored tier is moved into the model and zeroed before the level is played, so
            // leaving the level without a win keeps the stored tier at 0. For example, stored 2
            // gives model 2 and stored 0; a win then gives model 3 and stored 3, and a loss gives
            // model 0 with stored still 0.
            Tier = ConfectumData.Tier;
            ConfectumData.Tier = 0;
            
            Tracker.TrackStart(this, context);
            
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        public override void OnLevelWin(global::Match3.Match3ContextBase context)
        {
            Prev = Tier;
            // Increment clamped at MAX_TIER: from 1 this gives 2, and from 3 it stays 3. The
            // tracker then reports the new tier.
            Tier = UnityEngine.Mathf.Min(Tier + 1, ConfectumData.MAX_TIER);
            ConfectumData.Tier = Tier;
            
            Tracker.TrackWin(this, context);
            
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        public override void OnLevelLoss(global::Match3.Match3ContextBase context)
        {
            Prev = Tier;
            // Only the model tier is reset, and nothing is saved here, because OnLevelStart
            // already zeroed and saved the stored tier. TrackLoss therefore reports tier 0.
            Tier = 0;
            
            Tracker.TrackLoss(this, context);
        }

        public override global::UI.Components.Module.ModuleInjection GetWidget()
        {
            return new UI.ConfectumWidgetInjection(this, "ConfectumWidget", "main_widgets");
        }

        public global::UI.Components.Module.ModuleInjection GetInjection(UiBase target)
        {
            // Only the level-select screen (Brief, true) and the Confectum match-3 screen (Field,
            // false) get a module. Any other target gets null.
            return target switch
            {
                global::UI.SelectLevelUI.SelectLevelUI _ => new UI.ConfectumModuleInjection(this, "ConfectumModule",
                    "confectum", "Brief", true),
                UI.ConfectumMatch3Screen _ => new UI.ConfectumModuleInjection(this, "ConfectumModule",
                    "confectum", "Field", false),
                _ => null
            };
        }

        public UnityEngine.Sprite GetWarningIcon(int tier)
        {
            // Indexes by the given tier, not by the model's current Tier, so callers pick which
            // tier's icon to show.
            return ConfectumConfig.WarningIcons[tier];
        }
    }
}
