/*
 * Keeps per-building progress in the list owned by ExpeditionData, so every change made here lands
 * directly in that data. A state is found by uid and created on first request. Spending
 * accumulates per resource, and finishing a stage advances the stage index and clears what was
 * spent. The resets either rewind one building or drop all of them.
 */
using System.Collections.Generic;
using LoadableContent.Expeditions.Resources;

namespace LoadableContent.Expeditions.Objects.Buildings
{
	public class BuildingObjectsManager
	{
		private readonly List<BuildingObjectState> _states;
		
		public BuildingObjectsManager(ExpeditionData expeditionData)
		{
			_states = expeditionData.BuildingObjectStates;
		}
		
		/// <summary>
		/// When the uid is unknown, a fresh state at stage 0 is created and stored, so this never
		/// returns null.
		/// </summary>
		public BuildingObjectState Get(int uid)
		{
			if (_states.Exists(value => value.Uid == uid))
			{
				return _states.Find(value => value.Uid == uid);
			}
			
			BuildingObjectState state = new BuildingObjectState(uid);
			_states.Add(state);
			return state;
		}

		/// <summary>
		/// Adds to the running total for that resource, creating a zero entry first if needed:
		/// spending 3 wood and then 2 wood leaves one wood entry of 5.
		/// </summary>
		public void Add(BuildingObjectState state, ResourceValue value)
		{
			Get(state, value.Id).Add(value.Value);
		}
		
		private  ResourceValue Get(BuildingObjectState state, ExpeditionResource resource)
		{
			if (state.SpentResources.Exists(value => value.Id == resource))
			{
				return state.SpentResources.Find(value => value.Id == resource);
			}
			
			ResourceValue value = new ResourceValue(resource, 0);
			state.SpentResources.Add(value);
			return value;
		}
		
		public void SetCurrentState(BuildingObjectState state, int index)
		{
			state.State = index;
		}
		
		/// <summary>
		/// Spent amounts belong to the current stage, so they are cleared when the stage index
		/// advances.
		/// </summary>
		public void CompleteCurrentState(BuildingObjectState state)
		{
			state.State++;
			state.SpentResources.Clear();
		}

		public void Complete(BuildingObjectState state)
		{
			state.Completed = true;
		}
		
		public void Reset(BuildingObjectState state)
		{
			state.Completed = false;
			state.State = 0;
			state.SpentResources.Clear();
		}
		
		public void Reset()
		{
			_states.Clear();
		}
	}
	
	public class BuildingObjectState
	{
		public readonly int Uid;
		public readonly List<ResourceValue> SpentResources = new List<ResourceValue>();

		public int State;
		public bool Completed;
		
		public BuildingObjectState(int uid)
		{
			Uid = uid;
		}
	}
}
