/*
 * Announces tournament points gained: shows "+count" in the bonus or color layout. It closes
 * itself 1.5 s after Show, then runs the closed events passed to Initialize.
 */
using System.Collections.Generic;
using Weldavo.Core.Common;
using UI.Core.Popup;
using UnityEngine;
using UnityEngine.UI;
using Events.UIEvents;
using Weldavo.Core.Extensions;
using Weldavo.Core.Resources;
using Weldavo.Core.ComponentProxy.Common.Text;

using UI;
using DG.Tweening;

namespace LoadableContent.Tournament.UI
{
    public class TournamentScorePopup : Popup
    {
        public ImageAndTextView ItemView_Bonuses;
        public ImageAndTextView ItemView_Color;
        public Image bg;
        public Sprite sprite_bg_bonuses;
        public Sprite sprite_bg_color;

        public List<GameObject> gos_Bonuses;
        public List<GameObject> gos_Color;

        private UIEventsContainer _onClosed;

        public void Initialize(TournamentModel model, int count, UIEventsContainer onClosedEvents)
        {
            Initialize();
            HandleView(model, count);
            _onClosed = onClosedEvents;
        }

        private void HandleView(TournamentModel model, int count)
        {
            // A null model falls back to the bonus layout; each object list is active only for its
            // own layout.
            bool isBonuses = model == null || model.IsBonusType;
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));
          
            if (isBonuses)
            {
                bg.sprite = sprite_bg_bonuses;
                ItemView_Bonuses.SetText("+" + count.ToString());
                ItemView_Bonuses.SetImageFromAtlas(TOHelper.GetUIIconId(model, true));
            }
            else
            {
                bg.sprite = sprite_bg_color;
                ItemView_Color.SetText("+" + count.ToString());
                ItemView_Color.SetImageFromAtlas(TOHelper.GetUIIconId(model, true));
            }
        }

        public override bool Show()
        {
            bool result = base.Show();

            // The empty sequence works as a 1.5 s timer whose completion closes the popup.
            DOTween.Sequence()
              .SetDelay(1.5f)
              .OnComplete(Close);

            return result;
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // Closed events run after the base close handling; nothing runs when Initialize was
            // given null.
            _onClosed?.Execute();
        }
    }
}
