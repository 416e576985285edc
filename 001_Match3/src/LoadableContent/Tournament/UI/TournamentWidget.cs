/*
 * Main-screen tournament widget that refreshes from the TournamentModel once a second. The Initial
 * status shows progress toward InitialScore, Actual shows the player's leaderboard place, and
 * Result puts a result text in place of the timer. A click opens the tournament once its tutorial
 * has been started or completed; otherwise it rebuilds the event chain to run the tutorial and
 * then start a level.
 */
using System.Collections.Generic;
using Welrafen.MCMU.Managers.LocaleManager;
using UI.Common.ProgressBar;
using UI.Widgets;
using TMPro;
using UI.Core.State;
using UI.Components.Module;
using UI;
using SelfOrderableEventChain.Entries;
using UnityEngine.UI;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Core.Components;
using UnityEngine;
using Utils.LocaleData;
using Utils;

namespace LoadableContent.Tournament.UI
{
    /// <summary>
    /// Виджет турнира
    /// иконка на главном экране
    /// </summary>
    public class TournamentWidget : Widget
    {
        /// <summary>
        /// Indices into Icons: 0 is initial, 1 is bonus, 2 is color.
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
        public TextMeshProUGUI ResultLabel;

        private TournamentModel _model;


        #region Initialization

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = ((TournamentWidgetInjection) injection).Model;

            // Repeats UpdateView every second; the direct call fills the view at once.
            InvokeRepeating(nameof(UpdateView), 0f, 1f);
            UpdateView();
            
               _model.UpdateLeaderBoardByTimer(0);
               // The base widget gets the model's remaining-time method.
               Initialize(session, _model.GetRemainingTime);
        }

        #endregion

        #region Update

        void UpdateView()
        {
            // Both views are hidden first, so an unlisted status shows neither.
            InitialView.gameObject.SetActive(false);
            ActualView.gameObject.SetActive(false);

            switch (_model.Status)
            {
                case TournamentStatus.Initial:
                    UpdateInitial();
                    break;
                case TournamentStatus.Actual:
                    UpdateActual();
                    break;
                case TournamentStatus.Result:
                    UpdateActual();
                    UpdateResult();
                    break;
                default:
                    break;
            }
        }

        private void UpdateInitial()
        {
            InitialView.gameObject.SetActive(true);

            Icon.sprite = Icons[INITIAL];
            // InitialIcons holds the bonus icon at 0 and the color icons from 1, at the color's
            // enum value plus one.
            InitialIcon.sprite = InitialIcons[_model.IsBonusType ? 0 : (int) _model.Color + 1];

            // Fill works out to Score / InitialScore clamped to 0..1: InitialScore 50 and Score 20
            // give 1 − 30/50 = 0.4, and higher scores stay full.
            ProgressBar.SetProgress(Mathf.Clamp01(1f - (float) (_model.InitialScore - _model.Score) / (_model.InitialScore)));

            ProgressLabel.text = new UILocalizedTextData(new ConstTextData($"{_model.Score}/{_model.InitialScore}")).Localize();
        }

        private void UpdateActual()
        {
            ActualView.gameObject.SetActive(true);

            switch (_model.TournamentMode)
            {
                case TournamentType.Color:
                    Icon.sprite = Icons[COLOR];
                    break;
                case TournamentType.Bonus:
                    Icon.sprite = Icons[BONUS];
                    break;
            }

            ColorPlaceLabel.gameObject.SetActive(_model.IsColorType);
            BonusPlaceLabel.gameObject.SetActive(_model.IsBonusType);

            if (_model.IsLeaderboardDownloaded() == true)
            {
                var place = _model.GetMyPlaceInLeaderBoard().ToString();
                // Both labels get the place, but only the one matching the mode is visible; "##"
                // shows until the leaderboard is downloaded.
                ColorPlaceLabel.text = BonusPlaceLabel.text = place;
            }
            else
            {
                ColorPlaceLabel.text = BonusPlaceLabel.text = "##";
            }

            // For Result, UpdateResult runs after this and hides the timer again, so the call
            // order in UpdateView matters.
            Timer.gameObject.SetActive(true);
            ResultLabel.gameObject.SetActive(false);
        }

        private void UpdateResult()
        {
            Timer.gameObject.SetActive(false);
            ResultLabel.gameObject.SetActive(true);
            // The result text key is chosen by the tournament type, bonus or color.
            ResultLabel.text = LocaleManager.Instance.Localize(_model.IsBonusType ? "widget.tournaments.result" : "widget.tournaments.result_color");
        }

        #endregion

        #region Actions

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();

            // Either tutorial flag lets the click track ICON_CLICK, show the tournament and raise
            // the widget click event.
            if (_model.TutorialComplete == true || _model.TutorialInitiate == true)
            {
                _model.TrackAction("ICON_CLICK");
                _model.Show();
                UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
            }
            else
            {
                // Otherwise the pending chain is cleared and replaced with the tournament tutorial
                // followed by StartLevel, then executed.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new TournamentTutorial(_model));
                GameSession.EventChainManager.EventsChain.Add(new StartLevel());
                GameSession.EventChainManager.ExecuteChain();
            }
        }

        #endregion
    }
}
