/*
 * Base class for tournament reward popup strategies. It holds the session and the tournament
 * model. Subclasses decide the reward type and what happens when the reward is opened or the
 * window closes.
 */
using Weldavo.Core;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Serialization;
using DG.Tweening;
using Events.UIEvents;
using LoadableContent.TournamentsGD;
using UI.Prize;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.LocaleData;

namespace UI.Tournaments.RewardUI
{
    public abstract class ToRewardPopupModelBase
    {
        protected readonly GameSession GameSession;
        public readonly TOModel Model;

        protected ToRewardPopupModelBase(GameSession gameSession, TOModel model)
        {
            GameSession = gameSession;
            Model = model;
        }

        /// <summary>
        /// The reward window uses this type to pick the rewards and the chest sprite.
        /// </summary>
        public abstract TournamentRewardTypes GetRewardType();
        public abstract void OnOpenClicked();
        public abstract void OnUIClosed();
    }
}
