/*
 * A rate dialogue variant whose ResumeChain hook has an empty body, so it resumes no event chain.
 */
using Weldavo.Core;
using SelfOrderableEventChain.Resumers;
using UnityEngine;

namespace UI.RateUpDialogueUI
{
    public class RateAppDialogueUI_Stories : RateAppDialogueUIBase


    {
        protected override void ResumeChain()
        {
            
        }
    }
}
