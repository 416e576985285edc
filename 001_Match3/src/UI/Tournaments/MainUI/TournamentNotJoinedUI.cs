/*
 * An invitation popup for a tournament the player has not joined. It shows a 72-hour-format
 * countdown and localized texts chosen for the bonuses or colour tournament type. The play button
 * closes the window and calls ResumeOrAction with the standard resumer and a fallback action. That
 * action opens saga level selection and plays the click and open sounds. Cancelling or clicking
 * the dark veil resumes the chain with the standard resumer.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using LoadableContent.TournamentsGD;
using Match3;
using UI.Common.Timer;
using UnityEngine;
using Utils;
using Utils.LocaleData;

namespace UI.Tournaments.MainUI
{
    /// <summary>
    /// Data for Initialize: the remaining seconds for the countdown and the tournament model whose
    /// type selects the layout and texts.
    /// </summary>
    public class TournamentNotJoinedUIModel
    {
        public int Seconds;
        public TOModel Model;

        public TournamentNotJoinedUIModel(int seconds, TOModel model)
        {
            Seconds = seconds;
            Model = model;
        }
    }

    public class TournamentNotJoinedUI : WindowUIBase
    {
        public TimerComponentProxy Timer;
        public ImageView Icon;
        public List<GameObject> gos_Bonuses;
        public List<GameObject> gos_Color;
        public ImageView icon_color;
        public LocalizedTextModule loc_header;
        public LocalizedTextModule loc_description1;
        public LocalizedTextModule loc_description2;
        public LocalizedTextModule loc_description3;
        public LocalizedTextModule loc_btn_play;

        public WindowUIBase Initialize(TournamentNotJoinedUIModel model)
        {
            // The base Initialize runs before the timer and texts are set.
            Initialize();
            InitTimer(model.Seconds);
            HandleView(model.Model);
            return this;
        }

        private void HandleView(TOModel model)
        {
            // Every type other than Bonuses gets the colour layout and the colour text keys.
            var isBonuses = model.TournamentType == TournamentTypes.Bonuses;
            
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));

            // The colour icon is set for both tournament types.
            icon_color.SetImageFromAtlas(TOHelper.GetUIIconId(model, true));
            
            if (isBonuses)
            {
                loc_header.UpdateKey("popup.tournamets.play.title");
                loc_description1.UpdateKey("popup.tournamets.play.description1");
                loc_description2.UpdateKey("popup.tournamets.play.description2");
                loc_description3.UpdateKey("popup.tournamets.play.description3");
                loc_btn_play.UpdateKey("popup.tournamets.play.button.play");
            }
            else
            {
                loc_header.UpdateKey("popup.tournamets.play.title_color");
                loc_description2.UpdateKey("popup.tournamets.play.description2_color");
                loc_description3.UpdateKey("popup.tournamets.play.description3_color");

                // The colour name is lowercased into the key; for example, a Color that prints as
                // "Red" gives the key "popup.tournamets.play.description1_color_red". The initial
                // reward score is passed to that text as an argument.
                var color = model.Color.ToString().ToLower();
                var key = $"popup.tournamets.play.description1_color_{color}";
                loc_description1.UpdateKey(key, model.InitialRewardScore.ToString());

                loc_btn_play.UpdateKey("popup.tournamets.play.button.play_color");
            }
        }

        [UI.UIAction]
        public void OnOkClick()
        {
            Close();
            // The window closes before the chain manager decides whether to resume the chain or
            // run the fallback action.
            GameSession.EventChainManager.ResumeOrAction(
                    new SelfOrderableEventChain.Resumers.StandardChainResumer(),
                    () =>
                    {
                        UIEventManager.OnEvent(
                            new Events.UIEvents.Town.OpenSelectLevelEvent(
                                true,
                                Match3ContextType.Saga,
                                Welrafen.MCMU.GD.StartBoosterType.None,
                                false));
                        
                        UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click));
                        UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui));
                    });
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }

        public void InitTimer(int seconds)
        {
            // The formatter turns the remaining seconds into a localized 72-hour-style duration
            // string, and Countdown then starts from the given value.
            Timer.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            Timer.Countdown(seconds);
        }
    }
}
