using Events.UIEvents;
using TMPro;
using UI.Components.Module;
using UnityEngine;

namespace UI.Widgets.Mail
{
    public class MailWidget : Widget
    {
        public Transform Count;
        public TextMeshProUGUI Label;

        private MailWidgetInjection _injection;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            Initialize(session, null);

            var mailInjection = (MailWidgetInjection)injection;
            int count = mailInjection.Count;
            Count.gameObject.SetActive(count > 1);
            Label.text = count.ToString();
            _injection = mailInjection;
        }

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();
            if (DeviceManager.IsNetworkReachable)
            {
                UIEventManager.OnEvent(new OpenMailWindowEvent(_injection.Model));
                return;
            }

            GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
        }
    }
}
