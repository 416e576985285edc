/*
 * Loadable-content model for a cryptex: a points counter plus an ordered list of reward templates
 * for the stored variant. Each level win adds one point. Templates are claimed in config order,
 * and takenCount records how many from the front are already claimed. ReadyToTake returns the next
 * unclaimed template once points reach its threshold. Take advances the counter, tracks the
 * reward, finishes the content when every template is claimed, and saves progress.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Helpers.Log;
using LoadableContent.Core;
using LoadableContent.CryptexGD.GameData;
using Offers;
using UnityEngine;

namespace LoadableContent.CryptexGD
{
    public class CryptexModel : LCModel
    {
        public const int PointsByWin = 1;

        /// <summary>
        /// The as cast yields null when Data is not a CryptexStateData, and the accessors below
        /// would then throw.
        /// </summary>
        private CryptexStateData CryptexData => Data as CryptexStateData;

        private CryptexConfigContainer CryptexConfig => Config as CryptexConfigContainer;

        public CryptexTracker Tracker { get; }

        private readonly CryptexEventSender _sender;

        public CryptexModel(
            GameSession session,
            ILCConfig config,
            LCData data,
            Core.Manifest.Entries.IManifestEntry entry) : base(session, config, data, entry)
        {
            _sender = new CryptexEventSender(session, data);
            Tracker = new CryptexTracker(session.BGSEventDispatcher.BGS);
        }

        public int Points => CryptexData.points;
        public int TakenCount => CryptexData.takenCount;
        public bool Completed => CryptexData.completed;

        public override bool TutorialComplete => GameSession.PlayerProgress.CryptexState.TutorialCompleteState;

        public void AddPoints(int points)
        {
            CryptexData.points += points;
        }

        public void SetPoints(int points)
        {
            CryptexData.points = points;
        }

        public override void OnLevelStart(Match3.Match3ContextBase context)
        {
            Tracker.TrackLevelAction(this, "start", context);
        }

        public override void OnLevelWin(Match3.Match3ContextBase context)
        {
            AddPoints(PointsByWin);
            LogHelper.Log($"Cryptex {ID} points {Points}", LogLevel.Editor, Color.yellow);
            Tracker.TrackLevelAction(this, "win", context);
        }

        /// <summary>
        /// Returns the same list as GetConfig.
        /// </summary>
        public List<CryptexTemplate> GetTemplate()
        {
            return CryptexConfig.GetConfig(CryptexData.Variant);
        }

        /// <summary>
        /// Counts templates whose threshold is at or below pointsCount. For example, thresholds 1,
        /// 3 and 5 with 3 points give 2.
        /// </summary>
        public int EnoughPointsFor(List<CryptexTemplate> list, int pointsCount)
        {
            return list.Count(template => template.Points <= pointsCount);
        }

        public CryptexTemplate FirstNotTaken()
        {
            return FirstNotTaken(GetConfig());
        }

        public CryptexTemplate FirstNotTaken(List<CryptexTemplate> list)
        {
            return NotTaken(list).First();
        }

        public CryptexTemplate ReadyToTake()
        {
            var item = FirstNotTaken();
            if (item == null)
                return null;

            // Example: with takenCount 1, 4 points and templates at 2, 5 and 8, the next template
            // needs 5. Null is returned until one more win brings points to 5.
            if (item.Points > CryptexData.points)
                return null;
            return item;
        }

        public List<CryptexTemplate> NotTaken(List<CryptexTemplate> list)
        {
            var taken = CryptexData.takenCount;
            // Depends on templates being claimed strictly in list order. For example, takenCount 2
            // skips the first two entries.
            return list.Skip(taken).ToList();
        }

        public void Take(int count = 1)
        {
            // The size of the variant's full list is the cap, so the counter cannot pass the
            // template count.
            Take(GetConfig().Count, count);
        }

        public void Take(int max, int count)
        {
            // Clamping to the range 0 to max keeps both large and negative counts in range. For
            // example, taken 4, count 3 and max 5 gives 5.
            CryptexData.takenCount = Mathf.Clamp(CryptexData.takenCount + count, 0, max);
            Tracker.TrackRewardAction(this, $"reward_{CryptexData.takenCount}");
            // At the cap the content is finished as applied. The save below runs in both cases,
            // after any finish.
            if (CryptexData.takenCount >= max)
            {
                GameSession.ContentManager.Finish(this, OfferFinishReason.Applied);
            }

            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public List<CryptexTemplate> GetConfig()
        {
            return CryptexConfig.GetConfig(CryptexData.Variant);
        }

        protected override OfferEventSender GetEventSender()
        {
            return _sender;
        }
    }
}
