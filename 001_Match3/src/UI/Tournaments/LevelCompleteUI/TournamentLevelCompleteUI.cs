/*
 * A short-lived tournament level-complete popup that shows "+count" with a tournament icon. It
 * uses either the bonuses style or the colour style. Show starts a 1.5-second DOTween delay that
 * closes the window by itself. OnClosed then runs the events container that was passed to
 * Initialize.
 */
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.OfferManager;
using DG.Tweening;
using Events.UIEvents;
using LoadableContent.TournamentsGD;
using System.Collections.Generic;
using UI.Common.Timer;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Tournaments.LevelCompleteUI
{
    public class TournamentLevelCompleteUI : WindowUIBase
    {
        public ImageAndTextView ItemView_Bonuses;
        public ImageAndTextView ItemView_Color;

        public Image bg;
        public Sprite sprite_bg_bonuses;
        public Sprite sprite_bg_color;

        public List<GameObject> gos_Bonuses;
        public List<GameObject> gos_Color;

        private UIEventsContainer _onClosed;
        
        public WindowUIBase Initialize(int count, TOModel model, UIEventsContainer onClosedEvents)
        {
            HandleView(model, count);
            _onClosed = onClosedEvents;
            return this;
        }

        private void HandleView(TOModel model, int count)
        {
            // A null model is treated as the bonuses type.
            var isBonuses = model == null || model.TournamentType == TournamentTypes.Bonuses;

            // Each object group is enabled for its own type and disabled for the other type.
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));

            if (isBonuses)
            {
                bg.sprite = sprite_bg_bonuses;
                // The count is shown with a plus sign; for example, 3 gives "+3".
                ItemView_Bonuses.SetText($"+{count.ToString()}");
                ItemView_Bonuses.SetImageFromAtlas(
                    TOHelper.GetUIIconId(model, true));
            }
            else
            {
                bg.sprite = sprite_bg_color;
                ItemView_Color.SetText($"+{count.ToString()}");
                ItemView_Color.SetImageFromAtlas(
                    TOHelper.GetUIIconId(model, true));
            }
        }

        public override bool Show()
        {
            var result = base.Show();
            // An empty sequence acts as a timer: after 1.5 seconds its completion calls Close.
            DOTween.Sequence()
                .SetDelay(1.5f)
                .OnComplete(Close);
            return result;
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // A null container is allowed, and in that case nothing runs on close.
            if (_onClosed != null)
                _onClosed.Execute();
        }
    }
}
