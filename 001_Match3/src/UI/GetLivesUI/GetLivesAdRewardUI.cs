/*
 * When the prize animation ends, the window grants one unit of the reward type and id held in the
 * inherited _data, saves player progress and closes.
 */
using DG.Tweening;
using LoadableContent.CryptexGD;
using UI.Cryptex.Progress;
using UnityEngine;
using UnityEngine.Serialization;
using Events;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.MagicPouch;
using UI.VictoryUI;
using TMPro;
using Event = Events.Event;
using UI.Prize;

namespace UI.GetLivesUI
{
    public class GetLivesAdRewardUI : PrizeUIBase
    {
        public override void OnAnimationComplete()
        {
            RewardHelper.ApplyReward(GameSession.PlayerProgress, GameSession,
                new Reward(_data.RewardType, _data.RewardId, 1));
            GameSession.PlayerProgress.SavePlayerProgress();
            Close();
        }
    }
}
