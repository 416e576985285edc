/*
 * Base for steps run by a HandlerQueue. Subclasses implement OnEnter and OnExit, and optional
 * completer and resumer triggers name the objects that end or resume the step. Complete asks the
 * assigned queue to move to the next step and does nothing until SetQueue has run.
 */
namespace Helpers.Queue
{
	internal abstract class StateHandler
	{
		private StateHandlerTrigger Completer;
		private StateHandlerTrigger Resumer;
		private HandlerQueue _queue;

		public abstract void OnEnter();

		public abstract void OnExit();

		public bool HasCompleter()
		{
			return Completer != null;
		}

		public bool HasResumer()
		{
			return Resumer != null;
		}

		public StateHandler SetCompleter(object o)
		{
			Completer = new StateHandlerTrigger(o);
			return this;
		}

		public StateHandler SetResumer(object o)
		{
			Resumer = new StateHandlerTrigger(o);
			return this;
		}

		public bool IsCompleter(object completer)
		{
			if (Completer == null)
			{
				return false;
			}

			return Completer.IsCompleter(completer);
		}

		public bool IsResumer(object resumer)
		{
			if (Resumer == null)
			{
				return false;
			}

			// Resumer matching reuses the trigger's completer comparison.
			return Resumer.IsCompleter(resumer);
		}
		
		public void SetQueue(HandlerQueue queue)
		{
			_queue = queue;
		}

		public void Complete()
		{
			_queue?.CompleteAndNext();
		}
	}
}
