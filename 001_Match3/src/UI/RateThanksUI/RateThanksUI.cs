/*
 * A thank-you window whose OK action plays the button sound and then closes it. Every close, by OK
 * or any other path, runs the base close first and then resumes the session's event chain with a
 * RateAppResumer.
 */
using SelfOrderableEventChain.Resumers;
using UI.Components.Module;

namespace UI.RateThanksUI
{
    using Weldavo.Core;
    using Weldavo.Core.Extensions;
    using Welrafen.Analytics;
    using UI;
    using UI.SafeArea;
    using UnityEngine;
    using UnityEngine.UI;

    public class RateThanksUI : WindowUIBase
    {
        [UIAction]
        public void OnOkClick()
        {
            this.GameSession.FSM.State.PlayButtonSound();
            Close();
        }

        public override void Close()
        {
            base.Close();
            
            this.GameSession.EventChainManager.ResumeChain(new RateAppResumer());
        }
    }
}
