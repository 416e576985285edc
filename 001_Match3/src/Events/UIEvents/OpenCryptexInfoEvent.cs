/*
 * Carries the cryptex model to display and, optionally, the window it was opened from. The handler
 * copies that window's always-visible flag.
 */
using LoadableContent.CryptexGD;

namespace Events.UIEvents
{
    internal class OpenCryptexInfoEvent : UIEventBase
    {
        public CryptexModel CryptexModel { get; }
        public UiBase FromWindow { get; set; }

        public OpenCryptexInfoEvent(CryptexModel cryptexModel, UiBase fromWindow)
        {
            CryptexModel = cryptexModel;
            FromWindow = fromWindow;
        }
    }
}
