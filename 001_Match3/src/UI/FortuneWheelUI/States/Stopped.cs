/*
 * The wheel state after the spin stops. OnEnter locks closing, shows the stopped marker, refreshes
 * the tint, runs the completion callback and marks the wheel used. A jackpot result closes the
 * wheel and opens the jackpot window, which handles the follow-up. Any other result shows its
 * first reward in the reward window. When that window finishes, OnRewardShowComplete opens the ad
 * window or resumes the event chain, and then closes the wheel. OnExit, Update and dark-veil
 * clicks do nothing in this state.
 */
using System;
using System.Collections;
using Weldavo.Core.Extensions;
using Welrafen.Analytics;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.FortuneWheelUI.Jackpot;
using UI.Widgets.FortuneWheel;
using UnityEngine;
using Utils.LocaleData;

namespace UI.FortuneWheelUI.States
{
    public class Stopped:FortuneWheelState
    {
        private readonly FortuneWheelData _data;
        private readonly Action _completed;

        private Coroutine _fade;
        public Stopped(FortuneWheelData data, Action completed)
            :base(data)
        {
            _data = data;
            _completed = completed;
        }

        public override void OnEnter()
        {
            Data.Window.SetPhysicalClosable(false);

            
            if (_data.Window.StateStopped != null)
                _data.Window.StateStopped.gameObject.SetActive(true);
            _data.Window.WheelTint.UpdateRenderers();
            _completed();

            var template = _data.Window.Data.Template;
            // The wheel is marked used before either reward path starts.
            Data.Window.GameSession.CommandProcessor.Execute(new SetFortuneWheelUsedCommand());
            if (template.IsJackpot())
            {
                // The wheel closes first. The jackpot window's OnAnimationComplete later decides
                // between the ad window and resuming the chain.
                _data.Window.Close();
                ShowJackpotWindow(template, _data.Window.GameSession);
            }
            else
            {
                var rewardUI = UiManager.GetOrCreateUi<RewardUI>(Data.Window.GameSession);

                // The reward window is initialized and shown only after its camera prewarm
                // finishes. The wheel's dark veil is hidden instantly at that point.
                rewardUI.PrewarmCamera(() =>
                {
                    _data.Window.DarkInstantHide();

                        // Only Rewards[0] is displayed, with an empty extra-reward list.
                        // OnRewardShowComplete runs when the reward window finishes.
                        rewardUI.Initialize(new ItemRewardInjection(template.Rewards[0]), new System.Collections.Generic.List<Reward>(),OnRewardShowComplete)
                        .ShowWindow();

                });
                
                
                
            }
        }

        private void OnRewardShowComplete()
        {
            // The same branch as the jackpot window's OnAnimationComplete, but here the wheel
            // window is closed afterwards.
            if(Data.Window.GameSession.AdsManager.CanShow(Managers.Ads.AdsManager.Placement.DailyBonus))
            {
                var wheelAd = UiManager.GetOrCreateUi<FortuneWheelAdUI>(Data.Window.GameSession);
                wheelAd.Initialize();
                wheelAd.ShowWindow();

                UIEventManager.OnEvent(new FortuneWheelStateChange(FortuneWheelStateEnum.Advertisement));
            }else
            {
                Data.Window.GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());

                UIEventManager.OnEvent(new FortuneWheelStateChange(FortuneWheelStateEnum.Inactive));
            }

            _data.Window.Close();


        }

        /// <summary>
        /// Maps each reward to a tile. A reward with Count 1 gets empty text, which the jackpot
        /// view hides. Any other count uses the localized short description count, so a count of 5
        /// shows its localized count string.
        /// </summary>
        public static void ShowJackpotWindow(FortuneWheelElementTemplate template, GameSession gameSession)
        {
            var jackpotUI = UiManager.GetOrCreateUi<FortuneWheelJackpotUI>(gameSession);
            jackpotUI.Initialize(template.Rewards.Select((reward, i) =>
            {
                var description = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT, 72f);
                var icon = description.Icon;
                var text = reward.Count == 1 ? string.Empty : description.Count.Localize();
                return new FortuneWheelJackpotElementModel
                {
                    Icon = icon,
                    Text = text,
                    RewardType = reward.Type,
                    RewardId = reward.Id
                };
            }).ToList());
            // The camera is updated before the window is shown.
            jackpotUI.UpdateCamera();
            jackpotUI.ShowWindow();
        }

        public override void OnExit()
        {
            
        }

        public override void Update()
        {
            
        }

        public override void OnDarkVeilClick()
        {
            
        }

        private IEnumerator Fade(float time)
        {
            var fullTime = time;
            while (time > 0f)
            {
                var value = Mathf.Clamp01(1f - time / fullTime);
                time -= Time.deltaTime;
                _data.Window.WheelTint.SetColor(Color.Lerp(Color.white, Color.black, 0.3f * value));
                _data.Window.WheelTint.UpdateColor();
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
