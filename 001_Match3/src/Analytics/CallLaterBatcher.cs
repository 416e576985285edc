/*
 * Coalesces repeated CallLater calls into one invocation of the target action about one second
 * after the first call; for example, calls at 0s, 0.3s and 0.8s give a single run at 1s.
 */
using System;
using UniRx;

namespace Analytics
{
	public class CallLaterBatcher
	{
		private Action targetAction;

		private bool waitingToCall;

		private IDisposable timer;

		public CallLaterBatcher(Action targetAction)
		{
			this.targetAction = targetAction;
		}

		public void CallLater()
		{
			// Calls made while a timer is already pending are dropped, not queued.
			if (!waitingToCall)
			{
				waitingToCall = true;
				timer = Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate
				{
					CallFunction();
				});
			}
		}

		private void CallFunction()
		{
			// The flag is cleared before the action runs, so a CallLater made during or after it
			// starts a fresh one-second window.
			waitingToCall = false;
			timer.Dispose();
			targetAction.CallSafe();
		}
	}
}
