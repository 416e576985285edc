/*
 * Stories event widget. Initialize stores the model and starts a localized countdown before
 * activating the widget. Once the tutorial is started or done, a click plays a sound, posts a
 * clicked widget event and tracks it. With the tutorial only started it shows the model info; with
 * it done it loads the stories. Otherwise the event chain is replaced by the town tutorial and
 * executed.
 */
using Assets.Scripts.UI.Widgets;
using Events.UIEvents;
using LoadableContent.StoriesGD;
using SelfOrderableEventChain.Entries;
using UI.Common.Timer;
using UnityEngine;
using UiReactive = UniRx.UI;
using Utils;
using Utils.LocaleData;
using Events.UIEvents.Town;
using Events.UIEvents.Stories;

namespace UI.Widgets.StoriesWidget
{
    public class StoriesWidgetUI : WidgetBase
    {
        public TimerComponentProxy TimerProxy;

        private StoryModel _model;

        #region Initializaer
        public void Initialize(StoryModel model)
        {
            _model = model;

            TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            TimerProxy.Countdown(model.GetTimerInSeconds);

            gameObject.SetActive(true);
        }
        #endregion

        #region UiCallbacks
        [UIAction]
        public void OnClick()
        {
            GameSession.SoundController.PlaySound(AudioClipName.button_click, 1f, 1f);

            if (_model.TutorialComplete || _model.TutorialInitiate)
            {
                UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
                _model.TrackAction("ICON_CLICK");
                // This branch is reached only when started or complete, so not complete means only
                // TutorialInitiate is set.
                if (!_model.TutorialComplete) 
                {
                    _model.ShowInfo();
                }
                else UIEventManager.OnEvent(new LoadStoriesEvent(_model));
            }
            else
            {
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new StoriesTownTutorial(GameSession, _model));
                GameSession.EventChainManager.ExecuteChain();
            }
        }
        #endregion
    }
}
