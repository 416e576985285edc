/*
 * Timer widget for an active converting offer. Initialize takes the offer model from the injection
 * and gives the base widget a getter for the remaining seconds. A click opens the offer window
 * through the player's converting-offer state.
 */
using ConvertingOffer;
using Events.UIEvents;
using Offers.ConvertingOffer;
using UI.Components.Module;
using UI.Widgets;
using Utils;

namespace UI.ConvertingOfferUI
{
    public class ConvertingOfferWidget : Widget
    {
        private ActiveConvertingOffer _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = ((ConvertingOfferWidgetInjection) injection).Model;
            Initialize(session, GetTimerConvertingOffer);
        }

        private long GetTimerConvertingOffer()
        {
            // For example, a finish time of 1000 with now at 940 gives 60. At or past the finish
            // time it returns 0 and raises FINISHED on every call.
            var timeRemaining = _model.finishedAtSeconds - TimeMachine.NowUnixSeconds();
            if (timeRemaining <= 0)
            {
                UIEventManager.OnEvent(new ConvertingOfferEvent("ConvertingOfferEvent.FINISHED", _model));
                return 0;
            }

            return timeRemaining;
        }

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();
            GameSession.PlayerProgress.ConvertingOfferState.TryOpenWindow();
        }
    }
}
