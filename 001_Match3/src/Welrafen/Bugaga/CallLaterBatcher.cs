/*
 * Coalesces calls. The first CallLater starts a one-second UniRx timer, and further calls before
 * it fires are ignored, so the target runs once per burst.
 */
using System;
using UniRx;

namespace Welrafen.Bugaga
{
	public class CallLaterBatcher 
	{
		private System.Action targetAction;
		private bool waitingToCall;
		private IDisposable timer;

		public CallLaterBatcher(System.Action targetAction)
		{
			this.targetAction = targetAction;
		}

		public void CallLater()
		{
			if (waitingToCall)
			{
				return;
			}
			waitingToCall = true;
			timer = Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(x => CallFunction());
		}

		private void CallFunction()
		{
			// Clearing the flag first lets the target schedule a new call.
			waitingToCall = false;
			timer.Dispose();
			targetAction.CallSafe();
		}
	}
}
