/*
 * Warning window with two layouts, bonuses and color, chosen by tournament type. It sets the
 * header, description and button keys, the background, and the matching item view's count and
 * icon. Initialize stores the continue and close callbacks before configuring the view. OK closes
 * the window and then runs continue; cancel runs the base cancel handling and then close.
 */
using System.Collections.Generic;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Offers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tournaments.WarningUI
{
    public class TournamentWarningUI:WindowUIBase
    {
        public ImageAndTextView ItemView_Bonuses;
        public ImageAndTextView ItemView_Color;

        public LocalizedTextModule loc_header;
        public LocalizedTextModule loc_description;
        public LocalizedTextModule loc_btn_play;
        
        
        public Image bg;
        public Sprite sprite_bg_bonuses, sprite_bg_color;

        public List<GameObject> gos_Bonuses, gos_Color;
        
        
        
        /// <summary>
        /// Either container may be null; both are invoked with ?. so a missing one is skipped.
        /// </summary>
        private UIEventsContainer _onContinue;
        private UIEventsContainer _onClose;

        public WindowUIBase Initialize(TournamentWarningUIModel model, UIEventsContainer onContinue, UIEventsContainer onClose)
        {
            _onContinue = onContinue;
            _onClose = onClose;
            HandleView(model.TOConfig, model);
            return this;
        }

        private void HandleView(TournamentConfig config, TournamentWarningUIModel model)
        {
            // A null config falls back to the bonuses layout.
            var isBonuses = config == null || config.TournamentType == TournamentTypes.Bonuses;

            // The two groups are toggled to opposite values, so only one layout's objects are
            // visible.
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));

            if (isBonuses)
            {
                loc_header.UpdateKey("popup.tournamets.warning.title");
                loc_description.UpdateKey("popup.tournamets.warning.desciption1");
                loc_btn_play.UpdateKey("popup.tournamets.warning.button.continue");
                
                bg.sprite = sprite_bg_bonuses;
                
                // Only the active layout's item view is written, so the other keeps its earlier
                // count and icon.
                ItemView_Bonuses.SetText($"{model.Count.ToString()}");
                
                ItemView_Bonuses.SetImageFromAtlas(TOHelper.GetUIIconId(model.TOConfig, true));
            }
            else
            {
                loc_header.UpdateKey("popup.tournamets.warning.title_color");
                loc_description.UpdateKey("popup.tournamets.warning.desciption1_color");
                loc_btn_play.UpdateKey("popup.tournamets.warning.button.continue_color");

                bg.sprite = sprite_bg_color;
                
                ItemView_Color.SetText($"{model.Count.ToString()}");
                
                ItemView_Color.SetImageFromAtlas(TOHelper.GetUIIconId(model.TOConfig, true));
            }
        }

        [UIAction]
        public void OnOkClick()
        {
            // The window closes before the continue callback runs.
            Close();
            _onContinue?.Execute();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            _onClose?.Execute();
        }
    }
}
