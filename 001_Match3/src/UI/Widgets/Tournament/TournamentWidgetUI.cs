/*
 * Tournament widget. Initialize stores the model, schedules UpdateView every second, refreshes the
 * leaderboard and starts a countdown to the remaining time. UpdateView picks a view from the flow
 * state. The initial view shows score progress toward the first reward. The actual view shows the
 * tournament icon and leaderboard place, and its timer gives way to a result label once results
 * are in. Before its tutorial, a click queues the tutorial and then a level start.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Widgets;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.TournamentsGD;
using SelfOrderableEventChain.Entries;
using UI.Common;
using UI.Common.ProgressBar;
using UI.Common.Timer;
using UnityEngine;
using UnityEngine.UI;
using UiReactive = UniRx.UI;
using Utils;
using Utils.LocaleData;
using Welrafen.MCMU.Managers.LocaleManager;
using TMPro;
using TOModel = LoadableContent.TournamentsGD.TOModel;

namespace UI.Widgets.Tournament
{
    public class TournamentWidgetUI : WidgetBase
    {
        /// <summary>
        /// Indices into Icons: 0 for the initial view, 1 for bonus tournaments, 2 for color
        /// tournaments.
        /// </summary>
        private const int INITIAL = 0;
        private const int BONUS = 1;
        private const int COLOR = 2;

        public GameObject InitialView;
        public GameObject ActualView;
        
        public Image Icon;
        public List<Sprite> Icons;
        public Image InitialIcon;
        public List<Sprite> InitialIcons;
            
        public ProgressBarComponent ProgressBar;
        public TextMeshProUGUI ProgressLabel;
        public TextMeshProUGUI ColorPlaceLabel;
        public TextMeshProUGUI BonusPlaceLabel;
        public TimerComponentProxy Timer;        
        public TextMeshProUGUI ResultLabel; 

        private TOModel _model;
                
        #region Initializaer
        public void Initialize(TOModel model)
        {
            _model = model;

            // Unity looks up the method by this name string, so renaming UpdateView breaks the
            // repeat; the zero delay starts it immediately.
            InvokeRepeating("UpdateView", 0, 1);

            UpdateView();

            _model.UpdateLeaderBoardByTimer();

            Timer.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            Timer.Countdown(_model.GetRemainingTime);      
            
            gameObject.SetActive(true);
        }

        void UpdateView()
        {
            InitialView.gameObject.SetActive(false);
            ActualView.gameObject.SetActive(false);

            // Any other flow state leaves both views hidden.
            switch (_model.GetTOFlowState())
            {
                case TOFlowState.STATE_INIT:
                UpdateInitial();
                break;

                case TOFlowState.STATE_PROGRESS:
                UpdateActual();
                break;

                case TOFlowState.STATE_RESULTS:
                UpdateActual();
                // Order matters: UpdateActual shows the timer and hides the result, then
                // UpdateResult reverses both.
                UpdateResult();
                break;
            }
        }

        void UpdateInitial()
        {
            InitialView.gameObject.SetActive(true);
            Icon.sprite = Icons[0];

            // Bonus tournaments use entry 0; otherwise the entry is the color value plus one, so
            // color value 2 picks entry 3.
            var res = _model.TournamentType == TournamentTypes.Bonuses ? INITIAL : (int) _model.Color + 1;
            InitialIcon.sprite = InitialIcons[res];

            // This equals Score / InitialRewardScore clamped to 0..1. Score 20 of 50 gives 1 -
            // 30/50 = 0.4; score 70 gives 1.4, clamped to 1.
            ProgressBar.SetProgress(Mathf.Clamp01(1.0f - (float)(_model.InitialRewardScore - _model.Score) / (float)_model.InitialRewardScore));
            // Text such as "20/50" is wrapped as constant text so it goes through the same
            // localization path.
            ProgressLabel.text = new UILocalizedTextData(new ConstTextData(_model.Score + "/" + _model.InitialRewardScore)).Localize();
        }

        void UpdateActual()
        {
            ActualView.gameObject.SetActive(true);

            // Tournament types other than Bonuses and Color keep the previous icon.
            switch (_model.TournamentType)
            {
                case TournamentTypes.Bonuses:
                Icon.sprite = Icons[BONUS];
                break;

                case TournamentTypes.Color:
                Icon.sprite = Icons[COLOR];
                break;
            }
            ColorPlaceLabel.gameObject.SetActive(_model.TournamentType == TournamentTypes.Color);
            BonusPlaceLabel.gameObject.SetActive(_model.TournamentType == TournamentTypes.Bonuses);

            if (_model.IsLeaderboardDownloaded())
            {
                var text = _model.GetMyPlaceInLeaderBoard().ToString();
                // Both labels get the place; only the one for the current type is visible.
                ColorPlaceLabel.text = BonusPlaceLabel.text = text;
            }
            else
            {
                // Placeholder shown until the leaderboard is downloaded.
                ColorPlaceLabel.text = BonusPlaceLabel.text = "##";
            }

            Timer.gameObject.SetActive(true);           
            ResultLabel.gameObject.SetActive(false);            
        }

        void UpdateResult()
        {
            Timer.gameObject.SetActive(false);
            ResultLabel.gameObject.SetActive(true);
            
            // Picks the result text key by tournament type.
            ResultLabel.text = LocaleManager.Instance.Localize(_model.TournamentType == TournamentTypes.Bonuses ? "widget.tournamets.result" : "widget.tournamets.result_color");
        }
        #endregion

        #region UiCallbacks
public void OnClick()
{
    if (_model.TutorialComplete || _model.TutorialInitiate)
    {
        GameSession.SoundController.PlaySound(AudioClipName.button_click, 1f, 1f);

        _model.TrackAction("ICON_CLICK");
        UIEventManager.OnEvent(new ShowTOClickedEvent(_model.ID));
    }
    else
    {
        // No click sound plays on this path; the chain is reset so the tutorial runs first,
        // followed by a level start.
        GameSession.EventChainManager.Clear();
        GameSession.EventChainManager.EventsChain.Add(new TournamentTutorial(_model));
        GameSession.EventChainManager.EventsChain.Add(new StartLevel());
        GameSession.EventChainManager.ExecuteChain();
    }
}
        #endregion
    }
}
