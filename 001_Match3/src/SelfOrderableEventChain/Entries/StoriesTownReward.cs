/*
 * Chain entry that finishes the active story and grants its reward. With no active story it
 * resumes the chain at once. Otherwise it shows the story's reward dialogue, and when that closes
 * it marks the story completed and opens the reward window. After the window closes it applies and
 * saves the rewards, may show the rate-app dialogue, and then resumes the chain.
 */
using Weldavo.Core.IoC.Resolving;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Events.UIEvents.Town;
using Events.UIEvents.TownUI;
using SelfOrderableEventChain.Resumers;
using UI.TownMainUI;

namespace SelfOrderableEventChain.Entries
{
	internal class StoriesTownReward : ChainEntryStandard
	{

		public StoriesTownReward() : base(ChainEntryId.popup_STORIES_REWARD) { }

		public override void OnEnter()
		{
			StoryModel story = GameSession.StoriesManager.GetActive();
			if (story == null)
			{
				GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
				return;
			}
			
			DialogueContainer container = GameSession.GameData.GetDialogue(story.Config.rewardDialogueID);
			var openStoryDialog = new OpenDialogueEvent(container, () => OpenRewardWindow(story));
			UIEventManager.OnEvent(openStoryDialog);
		}

		private void OpenRewardWindow(StoryModel story)
		{
			GameSession.StoriesManager.SendAnalyticsEvent("SUCCESS", string.Empty);
			TownMainUI townMainUI = UiManager.GetUI<TownMainUI>();
			townMainUI.StoriesWidget.Disable();

			// The story is marked completed and its offer finished before the rewards are applied,
			// which happens only when the reward window closes.
			story.State.completed = true;
			story.State.DeferredExpire = false;
			story.State.FinishOffer(OfferFinishReason.Applied);
			OpenStoriesTownRewardEvent rewardEvent = new OpenStoriesTownRewardEvent(story.Config.rewards, () => OnRewardWindowClosed(story));
			UIEventManager.OnEvent(rewardEvent);
			
			GameSession.NotificationManager.CancelStoryNotifications();
		}

		private void OnRewardWindowClosed(StoryModel story)
		{
			RewardHelper.ApplyRewards(GameSession.PlayerProgress, GameSession.GameData, story.Config.rewards, false, true);
			GameSession.PlayerProgress.SavePlayerProgress();
			PlayerProgress.StateChanged();

			// CanShow is checked before OnShow records the showing. Both branches end in
			// OnRateAppClosed, so the chain always resumes.
			if (GameSession.PlayerProgress.RateAppState.CanShow(GameSession))
			{
				GameSession.PlayerProgress.RateAppState.OnShow(GameSession);
				UIEventManager.OnEvent(new OpenRateAppDialogueEvent(true, () => OnRateAppClosed(story)));
			}
			else
			{
				OnRateAppClosed(story);
			}
		}
		
		private void OnRateAppClosed(StoryModel story)
		{
			GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
		}

		public override bool IsInstant()
		{
			return false;
		}
	}
}
