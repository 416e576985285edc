/*
 * Records completed decorations by uid in the list shared with ExpeditionData. Complete does not
 * check for duplicates, and Reset empties the list.
 */
using System.Collections.Generic;

namespace LoadableContent.Expeditions.Objects.Decorations
{
	public class DecorationObjectsManager
	{
		private readonly List<int> _list;
		
		public DecorationObjectsManager(ExpeditionData data)
		{
			_list = data.CompletedDecorations;
		}
		
		public void Complete(int uid)
		{
			_list.Add(uid);
		}

		public bool IsAlreadyUsed(int uid)
		{
			return _list.Contains(uid);
		}
		
		public void Reset()
		{
			_list.Clear();
		}
	}
}
