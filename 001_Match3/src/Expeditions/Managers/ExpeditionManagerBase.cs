/*
 * Common base for session managers: each instance takes a sequential id from a shared static
 * counter.
 */
using Expeditions.Map.Events;

namespace Expeditions.Managers
{

    public abstract class ExpeditionManagerBase
    {
        private static int _lastId = 0;
        
        private int _id;
        
        public abstract bool OnEvent(ExpeditionEvent expeditionEvent);
        public abstract void Dispose();

		protected ExpeditionManagerBase()
		{
			_id = _lastId;
			_lastId++;
		}
	}

}
