/*
 * UI event and its handler. Raising the event gets or creates the story points window, passes it
 * the event's optional fallback as its cancel callback, shows it and requests the open-UI sound.
 */
using System;
using Events.UIEvents;
using Events.UIEvents.Town;
using EventHandlers;
using Utils;

namespace UI.Stories.StoriesPointsUI
{
    public class StoriesPointsUIEvent : UIEventBase
    {
        public readonly Action Fallback;

        /// <summary>
        /// The fallback defaults to null, so the window's cancel paths then do nothing extra.
        /// </summary>
        public StoriesPointsUIEvent(Action fallback = null)
        {
            Fallback = fallback;
        }
    }
    
    public class StoriesPointsUIEventHandler : EventHandlers.EventHandler<StoriesPointsUIEvent>
    {
        public override void Handle(GameSession gameSession, StoriesPointsUIEvent e)
        {
            // Reuses an existing instance if the UI manager has one, so the fallback replaces any
            // earlier one.
            StoriesPointsUI ui = UiManager.GetOrCreateUi<StoriesPointsUI>(gameSession);
            ui.Initialize(e.Fallback);
            ui.ShowWindow();
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui));
        }
    }
}
