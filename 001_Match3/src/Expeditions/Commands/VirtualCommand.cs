/*
 * Turns a pair of delegates into an always-valid command, so ad hoc actions can go through the
 * same undo history.
 */
using System;

namespace Expeditions.Commands
{
	public class VirtualCommand : EECommand
	{
		private Action _do;

		private Action _undo;

		public VirtualCommand(Action @do, Action undo)
		{
			_do = @do;
			_undo = undo;
		}

		public override void Do()
		{
			_do();
		}

		public override void Undo()
		{
			_undo();
		}

		public override bool IsValid()
		{
			return true;
		}
	}
}
