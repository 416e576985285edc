/*
 * Decides which reward offer to show after a level and grants it. GetOffer walks the trigger list
 * in order and returns the first StandardOffer whose Requirement holds for the session. SetAsUsed
 * then applies that offer's reward and marks its OfferSaver complete. Requirements are composable
 * checks on player progress, combined by RequirementTrueForAll and RequirementAny. The FirstTime
 * check reads the same saver flag that SetAsUsed sets, so a used offer stops qualifying.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using UnityEngine;
using static Utils.Constants;

public static class PassLevelOfferManager
{
    /// <summary>
    /// A new list is built on each call, and its order decides which trigger GetOffer prefers when
    /// several qualify.
    /// </summary>
    public static List<StandardOffer> GetTriggers()
    {
        return new List<StandardOffer>()
        {

        };
    }

    public static StandardOffer GetOffer(GameSession gameSession)
    {
        // List.Find returns null when no trigger qualifies, so callers must handle a null offer.
        var offer = GetTriggers().Find(offerTrigger =>
        {
            return offerTrigger.Requirement.IsValid(gameSession, offerTrigger);
        });

        return offer;
    }

    /// <summary>
    /// Applies the reward first, then marks the saver complete, which makes a FirstTime requirement
    /// on this offer false from then on.
    /// </summary>
    public static void SetAsUsed(StandardOffer standardOffer, GameSession gameSession)
    {
        Debug.LogFormat("PassLevelOfferManager: set as passed {0}", standardOffer.Saver.GetId());

        standardOffer.Offer.Apply(gameSession);
        standardOffer.Saver.Complete(gameSession.PlayerProgress);
    }

    /// <summary>
    /// Template for a grantable reward: Apply runs the subclass's ApplyOffer and then saves player
    /// progress, so subclasses do not save on their own.
    /// </summary>
    public abstract class Offer
    {
        public abstract Welrafen.MCMU.GD.StandardOffer GetOfferType();

        public void Apply(GameSession gameSession)
        {
            ApplyOffer(gameSession);

            gameSession.PlayerProgress.SavePlayerProgress();
        }

        protected abstract void ApplyOffer(GameSession gameSession);
    }

    class Spoons : Offer
    {
        private readonly int _count;

        public Spoons(int count)
        {
            _count = count;
        }

        public override Welrafen.MCMU.GD.StandardOffer GetOfferType() { return Welrafen.MCMU.GD.StandardOffer.Spoons; }

        protected override void ApplyOffer(GameSession gameSession)
        {
            RewardHelper.ApplyReward(gameSession.PlayerProgress,
                gameSession.GameData,
                new Reward(RewardType.Item, "trickHummer", _count),
                false, 
                true);
        }
    }

    class Crystals : Offer
    {
        private readonly int _count;

        public Crystals(int count)
        {
            _count = count;
        }

        public override Welrafen.MCMU.GD.StandardOffer GetOfferType()
        {
            return Welrafen.MCMU.GD.StandardOffer.Crystals;
        }

        /// <summary>
        /// Grants _count rubies as an item reward.
        /// </summary>
        protected override void ApplyOffer(GameSession gameSession)
        {
            RewardHelper.ApplyReward(gameSession.PlayerProgress,
                gameSession.GameData,
                new Reward(RewardType.Item, Items.Ruby, _count),
                false, 
                true);
        }
    }

    /// <summary>
    /// Ties together a reward, the flag that records its use, and the condition under which it is
    /// offered. Saver is the only field that can be replaced after construction.
    /// </summary>
    public class StandardOffer
    {
        public readonly Offer Offer;
        public OfferSaver Saver;
        public readonly Requirement Requirement;

        public StandardOffer(Offer offer, OfferSaver saver, Requirement requirement)
        {
            Offer = offer;
            Saver = saver;
            Requirement = requirement;
        }
    }

    private class InfiniteLives : Offer
    {
        private readonly int _minutes;

        public InfiniteLives(int minutes)
        {
            _minutes = minutes;
        }

        public override Welrafen.MCMU.GD.StandardOffer GetOfferType() { return Welrafen.MCMU.GD.StandardOffer.Lives; }

        protected override void ApplyOffer(GameSession gameSession)
        {
            // The amount passed is 60 times _minutes, so 30 minutes becomes 1800.
            RewardHelper.ApplyReward(gameSession.PlayerProgress,
                gameSession.GameData,
                new Reward(RewardType.InfiniteLives, "standard_live", 60 * _minutes),
                false, 
                true);
        }
    }

    /// <summary>
    /// Checks the current level index against an inclusive range: with min 5 and max 10, indexes 5
    /// and 10 pass and 11 fails.
    /// </summary>
    public class LevelRange : Requirement
    {
        private readonly int _min;
        private readonly int _max;

        public LevelRange(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public bool IsInRange(int passedLevelIndex)
        {
            return passedLevelIndex >= _min && passedLevelIndex <= _max;
        }

        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            int index = gameSession.PlayerProgress.currentLevelIndex;
            return IsInRange(index);
        }
    }

    /// <summary>
    /// Base for trigger conditions. IsValid also receives the offer, so checks such as FirstTime
    /// can read its saver.
    /// </summary>
    public abstract class Requirement
    {
        public abstract bool IsValid(GameSession gameSession, StandardOffer offer);
    }

    class IsLevelComplete : Requirement
    {
        private readonly int _levelIndex;

        public IsLevelComplete(int levelIndex)
        {
            _levelIndex = levelIndex;
        }

        /// <summary>
        /// The comparison is strict: for _levelIndex 3 this holds once currentLevelIndex reaches 4.
        /// </summary>
        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            return gameSession.PlayerProgress.currentLevelIndex > _levelIndex;
        }
    }

    class NoActiveInfiniteLives : Requirement
    {
        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            return gameSession.PlayerProgress.LivesState.IsInfiniteLives() == false;
        }
    }

    /// <summary>
    /// Holds until SetAsUsed has completed the offer's saver.
    /// </summary>
    class FirstTime : Requirement
    {
        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            return offer.Saver.IsActive(gameSession.PlayerProgress);
        }
    }

    class IsLastLevelFailed : Requirement
    {
        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            // True when LastFailedLevel equals the current index or the index just before it.
            var valid = gameSession.PlayerProgress.Match3Statistics.LevelFails.IsPreviosOrCurrentLevelFailed(gameSession.PlayerProgress.currentLevelIndex);
            return valid;
        }
    }

    public class RequirementTrueForAll : Requirement
    {
        private readonly List<Requirement> _requirements;

        public RequirementTrueForAll(List<Requirement> requirements)
        {
            _requirements = requirements;
        }

        /// <summary>
        /// TrueForAll stops at the first failing requirement and returns true for an empty list.
        /// </summary>
        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            return _requirements.TrueForAll(requirement =>
            {
                return requirement.IsValid(gameSession, offer);
            });
        }
    }

    public class RequirementAny : Requirement
    {
        private readonly List<Requirement> _requirements;

        public RequirementAny(List<Requirement> requirements)
        {
            _requirements = requirements;
        }

        public override bool IsValid(GameSession gameSession, StandardOffer offer)
        {
            // Exists stops at the first passing requirement and returns false for an empty list.
            return _requirements.Exists(requirement =>
            {
                var is_valid = requirement.IsValid(gameSession, offer);
                return is_valid;
            });
        }
    }

    /// <summary>
    /// Records whether an offer was used, as a flag in StandardOffersState keyed by the offer's id.
    /// </summary>
    public class OfferSaver
    {
        private readonly string _id;

        public OfferSaver(string id)
        {
            _id = id;
        }

        private string GetSaveId()
        {
            // For id "x" the key is "standard_offer.x.state".
            return string.Format("standard_offer.{0}.state", _id);
        }

        public bool IsActive(PlayerProgress playerProgress)
        {
            // An id that was never completed reads as false, so a new offer starts out active.
            bool completed = playerProgress.StandardOffersState.GetState(GetSaveId());
            return completed == false;
        }

        public void Complete(PlayerProgress playerProgress)
        {
            playerProgress.StandardOffersState.SetState(GetSaveId(), true);
        }

        public string GetId()
        {
            return _id;
        }
    }
}
