using System.Collections.Generic;

namespace Helpers.Queue
{
	/// <summary>
	/// Runs state handlers one after another. A handler with a resumer waits for that trigger before it enters;
	/// a handler ends when its completer trigger comes or when it calls Complete, and the next one starts.
	/// </summary>
	internal class HandlerQueue
	{
		private readonly Queue<StateHandler> _handlers = new Queue<StateHandler>();
		private StateHandler _current;
		private bool _waitingForResumer;

		public void Enqueue(StateHandler handler)
		{
			handler.SetQueue(this);
			_handlers.Enqueue(handler);
		}

		public void Begin()
		{
			if (_current == null)
			{
				Next();
			}
		}

		public void OnTrigger(object trigger)
		{
			if (_current == null)
			{
				return;
			}

			if (_waitingForResumer)
			{
				if (_current.IsResumer(trigger))
				{
					_waitingForResumer = false;
					_current.OnEnter();
				}
			}
			else if (_current.IsCompleter(trigger))
			{
				CompleteAndNext();
			}
		}

		public void CompleteAndNext()
		{
			if (_current == null)
			{
				return;
			}

			var done = _current;
			// the next handler is current before the finished one exits: a trigger raised on exit reaches it
			var next = TakeNext() ? _current : null;
			done.OnExit();
			if (next != null && _current == next)
			{
				next.OnEnter();
			}
		}

		private void Next()
		{
			if (TakeNext())
			{
				_current.OnEnter();
			}
		}

		// makes the next handler current; true when it enters at once (it waits for no resumer)
		private bool TakeNext()
		{
			_current = _handlers.Count > 0 ? _handlers.Dequeue() : null;
			_waitingForResumer = _current != null && _current.HasResumer();
			return _current != null && !_waitingForResumer;
		}
	}
}
