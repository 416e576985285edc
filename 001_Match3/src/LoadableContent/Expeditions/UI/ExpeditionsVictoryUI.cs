/*
 * On any cancel, the victory popup hands over to RewardUI. After the reward camera is prewarmed,
 * the window is initialized with an empty reward list and a callback that raises WinUIClosedEvent.
 * A StarsWidget overlay is injected, and the star item reward is aimed at that widget's visual
 * pivot. When the reward is taken, the popup plays the star module under the "icon" root, rejects
 * the character overlay and plays the star flight sound.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI.ResourcesAnimation;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.Core.Popup;
using UnityEngine;
using Utils;

#endregion

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionsVictoryUI : ExpeditionsPopup
    {
        public override void OnAnyCancel()
        {
            base.OnAnyCancel();
            var rewardUI = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            rewardUI.PrewarmCamera(() =>
            {
                var root = new ExpeditionOverlayInjection(_model, "StarsWidget", "root", new Vector2(-186.5f, -83.09f));
                rewardUI.Initialize(new ExpeditionRewardInjection(_model, "RewardStar"),
                    new List<Reward>(),
                    () => { UIEventManager.OnEvent(new WinUIClosedEvent()); }
                );
                rewardUI.ModuleInjector.Inject(GameSession, root, module =>
                {
                    // The target is set only once the overlay module exists, and the module is
                    // expected to carry an ExpeditionValueWidget.
                    rewardUI.SetTargets(new Dictionary<RewardsAnimatorModule.RewardModel, Transform>
                    {
                        {
                            new RewardsAnimatorModule.RewardModel
                            {
                                RewardType = Welrafen.MCMU.GD.RewardType.Item,
                                RewardId = ExpeditionResource.Stars.ToString(),
                            },
                            module.GetComponent<ExpeditionValueWidget>().GetVisualPivot()
                        }
                    } );
                });
                rewardUI.AddTakeCallback(() =>
                {
                    // Each step of this lookup is null-conditional, so a missing root, injection
                    // list or StarModule just skips Play.
                    var starModule = rewardUI.ModuleInjector.Roots.FirstOrDefault(root => root.ID.Equals("icon"))?.Injections?.FirstOrDefault(m => m is StarModule)
                        as StarModule;
                    if (starModule != null)
                        starModule.Play();
                    UIEventManager.OnEvent(new RejectOverlayUI(new ExpeditionCharacterInjection(_model, "CharacterOverlay", "Overlay")));
                    UIEventManager.OnEvent(new PlaySound(GetSoundKey(ExpeditionsSound.star_flight), 1f));
                });
                rewardUI.ShowWindow();
            });
        }
    }
}
