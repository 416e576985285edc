/*
 * Lets the event's match-3 context open its own victory window.
 */
using Events.UIEvents;

namespace EventHandlers
{
	class OpenVictoryWindowHandler : EventHandler<OpenVictoryWindowEvent>
	{
		public override void Handle( GameSession session, OpenVictoryWindowEvent e )
		{
			e.Context.OpenVictoryUI();
		}
	}
}
