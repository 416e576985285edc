/*
 * Story points window. Cancel and dark-veil clicks run the callback given to Initialize. Play
 * closes the window, queues a StartLevel entry on the event chain and loads the town scene.
 */
using System;
using SelfOrderableEventChain.Resumers;

namespace UI.Stories.StoriesPointsUI
{
    public class StoriesPointsUI : WindowUIBase
    {
        private Action _onCancel;

        /// <summary>
        /// Base initialization runs first, then the cancel callback is stored. The method returns
        /// this so the caller can chain it.
        /// </summary>
        public WindowUIBase Initialize(Action onCancel)
        {
            base.Initialize();

            _onCancel = onCancel;

            return this;
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            
            // The callback runs after the base cancel handling and may be null.
            _onCancel?.Invoke();
            
            GameSession.FSM.State.PlayButtonSound();
        }
        
        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            _onCancel?.Invoke();
        }

        [UIAction]
        public void OnClickPlay()
        {
            this.GameSession.FSM.State.PlayButtonSound();
            
            // The work runs in the close callback, after the window's close completes. The
            // StartLevel entry is appended to the chain before the town scene load is requested.
            Close(()=>
            {
                Destroy();
                this.GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.StartLevel());

                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession),
                    "TownScene", true));
            });
        }
    }
}
