/*
 * Popup that shows a gained tournament amount as "+count" beside the tournament icon. It closes
 * itself 1.5 seconds after being shown and then runs the events passed to Initialize.
 */
using Weldavo.Core.Common;
using DG.Tweening;
using Expeditions.Tutorial;
using Events.UIEvents;
using LoadableContent.Tournament;
using TMPro;
using UI.Core.Popup;
using Zenject;

namespace LoadableContent.Expeditions.UI.Tournament
{
    public class ExpeditionsTournamentScoreUI : ExpeditionsPopup
    {
        public ImageAndTextView ItemView;

        private UIEventsContainer _onClosed;

        public void Initialize(ExpeditionModel expeditionModel, TournamentModel model, int count, UIEventsContainer onClosedEvents)
        {
            base.Initialize(expeditionModel);
            this.HandleView(model, count);
            _onClosed = onClosedEvents;
        }

        private void HandleView(TournamentModel model, int count)
        {
            this.ItemView.SetText($"+{count}");
            this.ItemView.SetImageFromAtlas(TOHelper.GetUIIconId(model, true), null);
        }

        public override bool Show()
        {
            var show = base.Show();
            
            // The empty sequence serves only as a timer: its OnComplete fires after the 1.5 s
            // delay and closes the popup.
            DOTween.Sequence().SetDelay(1.5f).OnComplete(Close);
            
            return show;
        }
        
        protected override void OnClosed()
        {
            base.OnClosed();

            // Null when Initialize got no events, in which case closing runs nothing extra.
            _onClosed?.Execute();
        }
    }
}
