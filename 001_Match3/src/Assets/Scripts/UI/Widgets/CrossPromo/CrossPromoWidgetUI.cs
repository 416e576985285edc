/*
 * Shows a cross-promotion button only when the device has network access and the cross-promo
 * manager reports it is active. Clicking it plays a click sound and opens the cross-promotion
 * window.
 */
using Events.UIEvents;
using UI.CrossPromoUI;

namespace Assets.Scripts.UI.Widgets.CrossPromo
{
    public class CrossPromoWidgetUI : WidgetBase
    {
        public void Initialize()
        {
            var isInternet = DeviceManager.IsNetworkReachable;
            var isCrossPromoAvailable = GameSession.CrossPromoManager.IsActive();
            var active = isInternet && isCrossPromoAvailable;
            gameObject.SetActive(active);
        }

        [global::UI.UIAction]
        public void OnClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click));

            // Gets or creates the window, then initializes it before showing it, on every click.
            var x = UiManager.GetOrCreateUi<CrossPromoUI>(GameSession);
            x.Initialize();
            x.ShowWindow();
        }
    }
}
