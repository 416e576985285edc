/*
 * A rate dialogue variant whose ResumeChain hook resumes the session's event chain with a
 * RateAppResumer.
 */
using Weldavo.Core;
using SelfOrderableEventChain.Resumers;
using UnityEngine;

namespace UI.RateUpDialogueUI
{
    public class RateAppDialogueUI : RateAppDialogueUIBase
    {
        protected override void ResumeChain()
        {
            this.GameSession.EventChainManager.ResumeChain(new RateAppResumer());
        }
    }
}
