/*
 * Window that shows one localized text. Initialize sets the key on Text and returns the window for
 * chaining.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using UI.Core.Popup;

namespace UI.DescriptionUI
{
    public class DescriptionUI : WindowUIBase
    {
        public LocalizedTextModule Text;
        
        public WindowUIBase Initialize(string textKey)
        {
            base.Initialize();
            Text.UpdateKey(textKey);
            return this;
        }
    }
}
