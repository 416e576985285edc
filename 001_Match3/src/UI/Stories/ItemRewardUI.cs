/*
 * A reward window that places a supplied GameObject under InjectionRoot and runs a callback once
 * the player takes the reward. Show raises the event system's blocker count and OnTweenInComplete
 * lowers it, which blocks input during the intro. Close resumes the event chain with the standard
 * resumer.
 */
using System;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stories
{
    public class ItemRewardUI : WindowUIBase
    {
        public Transform InjectionRoot;

        private Action _callback;

        public WindowUIBase Initialize(GameObject injection, Action callback)
        {
            _callback = callback;
            Initialize();

            injection.transform.SetParentAndReset(InjectionRoot);
            
            return this;
        }

        [UI.UIAction]
        public void OnTakeClick()
        {
            // Taking the reward runs the tween-out, then the dark hide, then destroys the window,
            // and only then invokes the callback.
            TweenOut(() =>
            {
                DarkHide(() =>
                {
                    Destroy();
                    _callback?.Invoke();
                });
            });
        }

        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }

        public override bool Show()
        {
            EventSystemController.IncreaseBlockerCount();
            return base.Show();
        }

        public void OnTweenInComplete()
        {
            EventSystemController.DecreaseBlockerCount();
        }
    }
}
