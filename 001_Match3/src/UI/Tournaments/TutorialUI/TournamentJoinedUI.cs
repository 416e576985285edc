/*
 * A confirmation popup for a joined tournament. It shows a 72-hour-format countdown and localized
 * texts for the bonuses or colour type. Initialize stores a close callback, and every Close, from
 * the OK button or elsewhere, runs it after the base close. Disabling the window drops the
 * callback, so a reopened window needs Initialize again.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.OfferManager;
using LoadableContent.TournamentsGD;
using UI.Common.Timer;
using UnityEngine;
using Utils;
using Utils.LocaleData;

namespace UI.Tournaments.TutorialUI
{
    /// <summary>
    /// Carries the timer's remaining seconds and the tournament model used by Initialize, along
    /// with ToId.
    /// </summary>
    public class TournamentJoinedUIModel
    {
        public string ToId;
        public int Seconds;
        public TOModel Model;

        public TournamentJoinedUIModel(string toId, int seconds, TOModel model)
        {
            ToId = toId;
            Seconds = seconds;
            Model = model;
        }
    }

    public class TournamentJoinedUI : WindowUIBase
    {
        public TimerComponentProxy Timer;
        public ImageView Icon;

        public List<GameObject> gos_Bonuses;
        public List<GameObject> gos_Color;

        public LocalizedTextModule loc_header;
        public LocalizedTextModule loc_description1;
        public LocalizedTextModule loc_description2;
        public LocalizedTextModule loc_description3;
        public LocalizedTextModule loc_btn_play;
        
        private Action _onClosed;
        
        public WindowUIBase Initialize(TournamentJoinedUIModel model, Action onClosed)
        {
            Initialize();
            InitTimer(model.Seconds);
            HandleView(model.Model);

            _onClosed = onClosed;
            
            return this;
        }

        private void HandleView(TOModel model)
        {
            // Every type other than Bonuses gets the colour layout and the colour text keys.
            var isBonuses = model.TournamentType == TournamentTypes.Bonuses;
            
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));

            if (isBonuses)
            {
                // Only the bonuses layout sets Icon; the colour layout leaves Icon as it was.
                Icon.SetImageFromAtlas(
                    TOHelper.GetUIIconId(model));
                
                loc_header.UpdateKey("popup.tournamets.tutorial.title");
                loc_description1.UpdateKey("popup.tournamets.tutorial.description1");
                loc_description2.UpdateKey("popup.tournamets.tutorial.description2");
                loc_description3.UpdateKey("popup.tournamets.tutorial.description3");
                loc_btn_play.UpdateKey("popup.tournamets.tutorial.button.play");
            }
            else
            {
                loc_header.UpdateKey("popup.tournamets.tutorial.title_color");
                loc_description1.UpdateKey("popup.tournamets.tutorial.description1_color");
                loc_description2.UpdateKey("popup.tournamets.tutorial.description2_color");
                loc_description3.UpdateKey("popup.tournamets.tutorial.description3_color");
                loc_btn_play.UpdateKey("popup.tournamets.tutorial.button.play_color");
            }
            
        }

        /// <summary>
        /// Because the callback is cleared here, a Close after the window is disabled invokes
        /// nothing.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            _onClosed = null;
        }

        [UI.UIAction]
        public void OnOkClick()
        {
            Close();
        }

        public override void Close()
        {
            base.Close();
            // The callback runs after the base close. It is skipped when Initialize never set it
            // or when a disable cleared it.
            _onClosed?.Invoke();
        }

        public void InitTimer(int seconds)
        {
            // The remaining seconds are shown as a localized 72-hour-style duration string, and
            // Countdown starts from the given value.
            Timer.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            Timer.Countdown(seconds);
        }
    }
}
