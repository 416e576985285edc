/*
 * Two-stack undo history: undone commands move to the redo stack and back again, and any new
 * command discards the redo branch.
 */
using System.Collections.Generic;
using Helpers.Log;
using UnityEngine;

namespace Expeditions.Commands
{
	public class EECommandsStack
	{
		private Stack<EECommand> _doStack = new Stack<EECommand>();

		private Stack<EECommand> _redoStack = new Stack<EECommand>();

		public void Do(EECommand command)
		{
			_doStack.Push(command);
			// After an undo, a new edit makes the old redo entries unreachable, so they are
			// dropped.
			_redoStack.Clear();
		}

		public EECommand Undo()
		{
			if (_doStack.Count == 0)
			{
				return null;
			}
			EECommand eECommand = _doStack.Pop();
			_redoStack.Push(eECommand);
			return eECommand;
		}

		public EECommand Redo()
		{
			if (_redoStack.Count == 0)
			{
				return null;
			}
			EECommand eECommand = _redoStack.Pop();
			_doStack.Push(eECommand);
			return eECommand;
		}

		/// <summary>
		/// Redo entries come first, in gray, then done commands. Each stack is listed from its top,
		/// so the newest done command directly follows the gray ones.
		/// </summary>
		public List<string> GetCommandsList()
		{
			List<string> list = new List<string>();
			foreach (EECommand item in _redoStack)
			{
				list.Add(LogHelper.Colorize(item.ToString(), Color.gray));
			}
			foreach (EECommand item2 in _doStack)
			{
				list.Add(item2.ToString());
			}
			return list;
		}

		public void Dispose()
		{
			_doStack?.Clear();
			_doStack = null;
			_redoStack?.Clear();
			_redoStack = null;
		}
	}
}
