/*
 * Wraps a window so that a callback passed to Initialize runs when the window closes.
 */
using System;
using JetBrains.Annotations;

namespace UI.ThanksGivingUI
{
    public class ThanksGivingUI : WindowUIBase
    {
        [CanBeNull] private Action _complete;

        public WindowUIBase Initialize(Action complete)
        {
            _complete = complete;

            return base.Initialize();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            _complete?.Invoke();
            // Clearing the callback makes it run at most once for each Initialize.
            _complete = null;
        }
    }
}
