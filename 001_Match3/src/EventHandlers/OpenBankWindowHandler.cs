/*
 * Opens the bundle bank window through UIBehaviour.Behave when the bank is available. Otherwise it
 * asks the current FSM state to show the no-internet notice.
 */
using UI.Bank.BundleBankUI;
using Utils;

namespace EventHandlers
{
    class OpenBankWindowHandler : EventHandler<Events.UIEvents.OpenBankWindowEvent>
    {
        public override void Handle(GameSession gameSession, Events.UIEvents.OpenBankWindowEvent e)
        {
            UI.UIBehaviour.Behave<BundleBankUI>(
                gameSession,
                UIPath.FromType<BundleBankUI>(),
                ui =>
                {
                    // The model is generated with the "default" key. The window is shown
                    // instantly, and then its standard and full bundles are passed in.
                    var generator = new BundleBankModelGenerator(gameSession, true);
                    var model = generator.Generate("default");

                    ui.InstantShow();
                    ui.Initialize(model.Standard, model.Full);
                },
                UI.UIBehaviour.IsBankAvailable,
                () => gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON)
            );
        }
    }
}
