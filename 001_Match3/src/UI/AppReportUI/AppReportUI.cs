/*
 * Plain window that displays one localized text, chosen by the key passed to Initialize.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine;

namespace UI.AppReportUI
{
    public class AppReportUI : WindowUIBase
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
