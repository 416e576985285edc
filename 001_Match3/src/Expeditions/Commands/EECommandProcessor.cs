/*
 * Runs commands against one map and records them for undo and redo. Every command is bound to that
 * map before it acts, so commands can be built without a map.
 */
using Expeditions.Map;

namespace Expeditions.Commands
{
	public class EECommandProcessor
	{
		protected EEMap Map;

		public EECommandsStack StackContainer = new EECommandsStack();

		public EECommandProcessor(EEMap map)
		{
			Map = map;
		}

		public bool DoCommand(EECommand command)
		{
			// The map is bound before IsValid, which reads it.
			command.SetMap(Map);
			if (!command.IsValid())
			{
				return false;
			}
			command.Do();
			StackContainer.Do(command);
			return true;
		}

		public void DoHiddenCommand(EECommand command)
		{
			command.SetMap(Map).Do();
		}

		public void UndoCommand()
		{
			StackContainer.Undo()?.SetMap(Map).Undo();
		}

		public void RedoCommand()
		{
			StackContainer.Redo()?.SetMap(Map).Do();
		}

		public void Dispose()
		{
			StackContainer?.Dispose();
			StackContainer = null;
			Map?.Clear();
		}
	}
}
