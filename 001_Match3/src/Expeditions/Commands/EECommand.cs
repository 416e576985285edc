/*
 * Undoable map edit base; SetMap supplies the map that Do, Undo and IsValid act on.
 */
using Expeditions.Map;

namespace Expeditions.Commands
{
	public abstract class EECommand
	{
		protected EEMap Map;

		public abstract void Do();

		public abstract void Undo();

		public abstract bool IsValid();

		public EECommand SetMap(EEMap map)
		{
			Map = map;
			return this;
		}
	}
}
