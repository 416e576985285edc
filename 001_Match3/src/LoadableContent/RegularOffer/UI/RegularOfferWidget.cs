/*
 * Side widget that opens the regular-offer popup for the model delivered by its injection. When
 * all products of the offer are found in the store, it loads the popup prefab from the template's
 * folder, initializes and shows it, stamps Autoshow with the current Unix seconds and tracks a
 * SHOW action. Otherwise it shows the no-internet notice. A widget click event is posted in both
 * cases.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Components.Module;
using UI.Widgets;
using Utils;

namespace LoadableContent.RegularOffer.UI
{
    public class RegularOfferWidget : Widget
    {
        RegularOfferModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            // The cast requires the injection to be a RegularOfferWidgetInjection.
            _model = ((RegularOfferWidgetInjection) injection).Model;
            
            Initialize(session, _model.GetTimer);
        }

        [global::UI.UIAction]
        public override void OnClick()
        {
            base.OnClick();

            if (_model.IsAvailable())
            {
                UiManager.CreateUI<RegularOfferPopup>(
                    GameSession,
                    UIPath.FromReplacedPath<RegularOfferPopup>($"Assets/Events/RegularOffer/{_model.TemplateID}/Prefabs/UI/", ".prefab"),
                    popup =>
                    {
                        // Initialize is virtual, so a single-offer or multi-offer popup subclass
                        // on the prefab runs its own override.
                        popup.Initialize(_model);
                        popup.ShowWindow();

                        _model.Autoshow = Utils.TimeMachine.NowUnixSeconds(true);
                        _model.TrackAction("SHOW");
                    });
            }
            else
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
            }

            UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
        }
    }
}
