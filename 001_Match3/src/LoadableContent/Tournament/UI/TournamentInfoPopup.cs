/*
 * Fills the tournament info popup from a TournamentModel: a state view, localized texts, the color
 * icon and a countdown. Initialize must run before OnClickPlay or Close, because both read the
 * stored model and callback. A normal close either runs the caller's callback or resumes the event
 * chain. Pressing play in the Initial status closes the popup and hands the chain manager an
 * action that opens saga level select.
 */
using System;
using UI.Core.Popup;
using Weldavo.Core.ComponentProxy.Common.Text;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;
using UI;
using UI.Common.Timer;
using UI.Core.State;
using UnityEngine;
using UnityEngine.UI;
using Utils.LocaleData;
using Utils;
using Weldavo.Core.Common;
using Match3;
using UI.Widgets;
using Events.UIEvents;
using Events.UIEvents.Town;
using Welrafen.MCMU.GD;

namespace LoadableContent.Tournament.UI
{
    public class TournamentInfoPopup : global::UI.Core.Popup.Popup
    {
        public StateViewContainer StateViewContainer;

        public LocalizedTextModule Header;

        public LocalizedTextModule Description1;

        public LocalizedTextModule Description2;

        public LocalizedTextModule Description3;

        public LocalizedTextModule Bubble;

        public TimerComponentProxy Timer;

        public ImageView ColorIcon;

        private TournamentModel _model;
        /// <summary>
        /// Optional callback run on close instead of resuming the event chain.
        /// </summary>
        private Action _onClose;

        //INITIALIZE

        public void Initialize(TournamentModel model, Action onClose = null)
        {
            Initialize();

            _model = model;
            _onClose = onClose;

            // The state key joins the status and mode names, e.g. Initial with Color gives
            // "InitialColor".
            StateViewContainer.State = _model.Status.ToString() + _model.TournamentMode.ToString();
            // Key segment: Initial uses "play" and Actual uses "tutorial"; any other status leaves
            // it empty.
            string state = string.Empty;
            switch (_model.Status)
            {
                case TournamentStatus.Initial:
                    state = "play";
                    break;
                case TournamentStatus.Actual:
                    state = "tutorial";
                    break;
            }

            switch (_model.TournamentMode)
            {
                case TournamentType.Color:
                {
                        Header.UpdateKey("popup.tournamets." + state + ".title_color");
                        // Only the Initial color text uses a per-color key, suffixed with the
                        // lowercased color name, and passes InitialScore as its parameter; the
                        // Actual text uses one shared key.
                        if (model.Status == TournamentStatus.Initial)
                        {
                            Description1.UpdateKey(
                                "popup.tournamets." + state + ".description1_color_" + model.Color.ToString().ToLower(),
                                model.InitialScore.ToString());
                        }
                        else
                        {
                            Description1.UpdateKey("popup.tournamets." + state + ".description1_color");
                        }
                        Description2.UpdateKey("popup.tournamets." + state + ".description2_color");
                        Description3.UpdateKey("popup.tournamets." + state + ".description3_color");
                        // Only color mode sets the color icon; bonus mode leaves it untouched.
                        ColorIcon.SetImageFromAtlas(TOHelper.GetUIIconId(model, true));
                        break;
                    }
                case TournamentType.Bonus:
                    {
                        Header.UpdateKey("popup.tournamets." + state + ".title");
                        Description1.UpdateKey("popup.tournamets." + state + ".description1");
                        Description2.UpdateKey("popup.tournamets." + state + ".description2");
                        Description3.UpdateKey("popup.tournamets." + state + ".description3");
                        break;
                    }
            }
           
            Bubble.UpdateKey("popup.tournamets." + state + ".phrase");

            // Counts down the model's remaining seconds, truncated by the long cast and shown in
            // the 72-hour duration format, localized.
            Timer.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            Timer.Countdown((long)model.GetTimerInSeconds());
        }

        [UIAction]
        public void OnClickPlay()
        {
            // From Initial, base.Close bypasses this class's Close override, so neither the
            // callback nor the plain resume runs. ResumeOrAction then gets the standard resumer
            // and an action that opens saga level select and plays sounds.
            if (_model.Status == TournamentStatus.Initial)
            {
                base.Close();                
                GameSession.EventChainManager.ResumeOrAction(new StandardChainResumer(), () =>
                {
                    UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Saga, StartBoosterType.None, false));
                    PlayButtonSound();
                    PlayOpenSound();
                });
                return;
            }

            Close();
        }

        //CLOSE

        public override void Close()
        {
            // After closing, exactly one follow-up runs: the supplied callback, or else a chain
            // resume with the standard resumer.
            base.Close();

            if (_onClose != null)
            {
                _onClose();
            }
            else
            {
                GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            }
        }
    }
}
