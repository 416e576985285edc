/*
 * Shows a connection-loss window whose message comes from the localization key passed to
 * Initialize, and returns the window for chaining.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using TMPro;
using UnityEngine;

namespace UI.NoConnectionUI
{
    public class NoConnectionUI : WindowUIBase
    {
        [SerializeField]
        private LocalizedTextModule reasonText;

        public WindowUIBase Initialize(string reason)
        {
            reasonText.UpdateKey(reason);
            
            base.Initialize();
            return this;
        }
    }
}
