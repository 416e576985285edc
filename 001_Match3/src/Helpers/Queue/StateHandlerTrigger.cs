/*
 * Matches an object against a stored trigger by reference or by Equals; a null stored trigger
 * matches only a null argument.
 */
namespace Helpers.Queue
{
	public class StateHandlerTrigger
	{
		private object _trigger;

		public StateHandlerTrigger(object trigger)
		{
			_trigger = trigger;
		}
		
		public bool IsCompleter(object trigger)
		{
			if (_trigger == trigger)
			{
				return true;
			}

			return _trigger != null && _trigger.Equals(trigger);
		}
	}
}
