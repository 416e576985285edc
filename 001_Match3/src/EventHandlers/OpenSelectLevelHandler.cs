/*
 * Opens level selection for a match-3 context. When the event names free boosters, the free
 * boosters window is shown first.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents.Town;
using UI.BoostersUI;

namespace EventHandlers
{
    class OpenSelectLevelHandler : EventHandler<OpenSelectLevelEvent>
    {
        public override void Handle(GameSession gameSession, OpenSelectLevelEvent e)
        {
            if (e.freeBoostersToShow != StartBoosterType.None)
            {
                // In this case level selection is deferred until the boosters window invokes its
                // callback.
                UiManager.GetOrCreateUi<FreeBoostersUI>(gameSession).Initialize(e.freeBoostersToShow,
                    () => { OpenSelectLevel(gameSession, e); }).ShowWindow();
            }
            else
            {
                OpenSelectLevel(gameSession, e);
            }
        }

        private void OpenSelectLevel(GameSession session, OpenSelectLevelEvent @event)
        {
            // Events built from only a context type have no context yet. One is created from the
            // session's context keeper and stored back on the event.
            if (@event.Context == null)
            {
                @event.Context = session.Match3ContextKeeper.CreateContext(@event.ContextType);
            }
            
            @event.Context.OpenSelectLevel(@event);
        }
    }
}
