/*
 * Info window for a story event. Initialize binds the model, starts a countdown from the model's
 * timer, and labels the play button. It logs a forced-show action. Play raises a load-stories UI
 * event and logs a click. Any cancel resumes the paused event chain.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using Events.UIEvents;
using Events.UIEvents.Stories;
using LoadableContent.Story;
using UI.Common.Timer;
using UnityEngine;
using Utils;
using Utils.LocaleData;

namespace UI.Stories.StoriesInfoUI
{
    public class StoriesInfoUI : WindowUIBase
    {
        public LocalizedTextModule PlayLocalizer;
        public TimerComponentProxy TimerProxy;

        private StoryModel _model;
        
        /// <summary>
        /// Must be called before showing. It stores the model that OnClickPlay later uses, then
        /// returns the base Initialize result so the caller can chain ShowWindow.
        /// </summary>
        public WindowUIBase Initialize(StoryModel model)
        {
            _model = model;
            
            // Each tick formats the remaining seconds as a duration of up to 72 hours and
            // localizes it.
            TimerProxy.Formatter = (time) =>
            {
                return TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            };
            
            TimerProxy.Countdown(model.GetTimer);

            // If at least one story level is already complete, the button reads as resume;
            // otherwise it reads as play.
            SetPlayButtonState(_model.StoryData.levelsComplete >= 1);

            _model.TrackAction("FORCE_SHOW");
            
            return Initialize();
        }

        private void SetPlayButtonState(bool resumeState)
        {
            PlayLocalizer.UpdateKey(resumeState ? "stories.info.resume" : "stories.info.play");
        }
        
        [UIAction]
        public void OnClickPlay()
        {
            GameSession.FSM.State.PlayButtonSound();
            
            UIEventManager.OnEvent(new LoadStoriesEvent(_model));

            _model.TrackAction("BUTTON_CLICK");
        }

        public override void OnAnyCancel()
        {
            base.OnAnyCancel();
            // Closing the window any way other than Play lets the event chain continue with the
            // standard resumer.
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
