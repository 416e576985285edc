/*
 * Error window that displays a localized reason and runs a caller-supplied action once the window
 * has closed.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using TMPro;
using UnityEngine;
using Utils;

namespace UI.NoConnectionUI
{
    public class SomethingWrongUI : WindowUIBase
    {
        [SerializeField]
        private LocalizedTextModule reasonText;
        
        private System.Action closedCallback;

        public WindowUIBase Initialize(string reason, System.Action closedCallback)
        {
            reasonText.UpdateKey(reason);
            
            base.Initialize();
            this.closedCallback = closedCallback;
            return this;
        }
        
        protected override void OnClosed()
        {
            base.OnClosed();
            // Runs after the base close handling, so the caller's action sees the window already
            // closed.
            closedCallback.CallSafe();
            
        }
    }
}
