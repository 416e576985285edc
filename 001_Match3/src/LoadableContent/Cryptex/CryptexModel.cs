/*
 * Runs the Cryptex event for one player: reward settings come from its config, and progress is
 * kept in its saved state data. Each level win adds one point. Rewards are reached in config
 * order, and takenCount marks how many have been claimed. Take claims the next reward, finishes
 * the event after the last one, and saves progress. The model also opens the intro popup, chooses
 * which UI screens receive the Cryptex module, and reports level and reward events to the tracker.
 */
using Match3;
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using LoadableContent.Cryptex.UI;

namespace LoadableContent.Cryptex
{
    [Serializable]
    public class RewardConfig
    {
        public int Points;
        public List<Reward> Items;
    }

    public class CryptexModel : LCModel
    {
        /// <summary>
        /// Points added by OnLevelWin for each won level.
        /// </summary>
        public const int POINTS_BY_WIN = 1;

        private CryptexStateData CryptexData => Data as CryptexStateData;
        private CryptexConfig CryptexConfig => Config as CryptexConfig;

        public CryptexTracker Tracker { get; }

        public CryptexModel(GameSession session, LCData data, Core.Manifest.Entries.IManifestEntry entry) : base(session, data, entry)
        {
            Sender = new CryptexEventSender(session, data);
            Tracker = new CryptexTracker(session.BGSEventDispatcher.BGS);
        }

        #region Config

        /// <summary>
        /// Ordered by threshold; index i is the (i+1)-th reward to claim.
        /// </summary>
        public List<RewardConfig> Rewards => CryptexConfig.Rewards;

        public int TotalPoints => CryptexConfig.TotalPoints;

        #endregion

        #region Data

        public int Points => CryptexData.points;

        /// <summary>
        /// True exactly when the points equal the next reward's threshold, that is, the win that
        /// just reached it.
        /// </summary>
        public bool StateChange => Points == CurrentReward.Points;

        public int TakenCount => CryptexData.takenCount;

        public bool Completed => CryptexData.completed;

        public override bool TutorialComplete => GameSession.PlayerProgress.CryptexState.TutorialCompleteState;

        public bool Autoshow => CryptexData.Autoshow;

        /// <summary>
        /// The first reward not yet taken, or null once all have been taken. Example: with
        /// takenCount 1, this returns Rewards[1].
        /// </summary>
        public RewardConfig CurrentReward => CryptexConfig.Rewards.Skip(CryptexData.takenCount).FirstOrDefault();

        /// <summary>
        /// The current reward only once its threshold is reached. Example: with a threshold of 3,
        /// it is null at 2 points and returned at 3 or more.
        /// </summary>
        public RewardConfig UntakenReward
        {
            get
            {
                var reward = CurrentReward;
                return reward == null || reward.Points > Points ? null : reward;
            }
        }

        #endregion

        #region UI
        /// <summary>
        /// Loads the intro popup prefab from the template's UI folder. In the load callback it
        /// clears Autoshow, binds and shows the popup, and saves progress.
        /// </summary>
        public void Show()
        {
            CryptexModel model = this;
            UiManager.CreateUI<CryptexIntroPopup>(GameSession, Utils.UIPath.FromReplacedPath<CryptexIntroPopup>($"Assets/Events/Cryptex/{TemplateID}/Prefabs/UI/", ".prefab"), popup =>
            {
                CryptexData.Autoshow = false;
                popup.Initialize(model);
                popup.ShowWindow();
                GameSession.PlayerProgress.SavePlayerProgress();
            });
        }
        #endregion

        #region Logic
        public void AddPoints(int points)
        {
            CryptexData.points += points;
        }

        public void SetPoints(int points)
        {
            CryptexData.points = points;
        }

        public override void OnLevelStart(Match3ContextBase context)
        {
            Tracker.TrackLevelAction(this, "start", context);
        }

        public override void OnLevelWin(Match3ContextBase context)
        {
            AddPoints(POINTS_BY_WIN);
            Helpers.Log.LogHelper.Log($"Cryptex {ID} points {Points}",
                Helpers.Log.LogLevel.Editor,
                Color.yellow);
            Tracker.TrackLevelAction(this, "win", context);
        }

        /// <summary>
        /// Clamping keeps takenCount within 0 to Rewards.Count. Reaching Rewards.Count finishes the
        /// event with reason Applied before progress is saved.
        /// </summary>
        public void Take()
        {
            CryptexData.takenCount = Mathf.Clamp(CryptexData.takenCount + 1, 0, CryptexConfig.Rewards.Count);
            Tracker.TrackRewardAction(this, $"reward_{CryptexData.takenCount}");
            if (CryptexData.takenCount >= CryptexConfig.Rewards.Count)
                GameSession.ContentManager.Finish(this, Welrafen.MCMU.GD.OfferFinishReason.Applied);
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// The level select screen gets the module with the info button and no animation, the
        /// victory screen gets the animated module without it, and every other screen gets none.
        /// </summary>
        public global::UI.Components.Module.ModuleInjection GetInjection(UiBase target)
        {
            switch (target)
            {
                case global::UI.SelectLevelUI.SelectLevelUI ui:
                    return new CryptexModuleInjection(this, "CryptexModule", "cryptex", true, false);
                case global::UI.VictoryUI.VictoryUI ui:
                    return new CryptexModuleInjection(this, "CryptexModule", "cryptex", false, true);
                default:
                    return null;
            }
        }
        #endregion
    }
}
