/*
 * Opens the rate-app dialogue, using the stories variant when the request came from a story. The
 * event's callback goes to whichever variant was picked.
 */
using UI.RateUpDialogueUI;

namespace EventHandlers
{
	class OpenRateAppDialogueHandler : EventHandler<OpenRateAppDialogueEvent>
	{
		public override void Handle( GameSession gameSession, OpenRateAppDialogueEvent e )
		{
			RateAppDialogueUIBase rateAppDialogueUI = null;

			if( e.IsFromStory )
			{
				rateAppDialogueUI = UiManager.GetOrCreateUi<RateAppDialogueUI_Stories>( gameSession );
			}
			else
			{
				rateAppDialogueUI = UiManager.GetOrCreateUi<RateAppDialogueUI>( gameSession );
			}

			rateAppDialogueUI.Initialize(e.Callback).ShowWindow();
		}
	}
}
