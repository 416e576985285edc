/*
 * Tracks partial destruction of map objects by uid in lists taken from ExpeditionData, creating a
 * state on first lookup. Set records progress, and each state turns its stored fraction into spent
 * and remaining energy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LoadableContent.Expeditions.Objects.Destructible
{
	public class DestructibleObjectsManager
	{
		private readonly List<DestructibleObjectState>	_list;
		private			 List<int>						_completed;

		public DestructibleObjectsManager(ExpeditionData data)
		{
			_list		= data.DestructibleObjectStates;
			_completed	= data.CompletedObjects;
		}

		public DestructibleObjectState Get(int uid)
		{
			DestructibleObjectState state = _list.Find(objectState => objectState.Uid.Equals(uid));
			if (state != null)
			{
				return state;
			}

			state = new DestructibleObjectState(uid);
			_list.Add(state);
			return state;
		}

		/// <summary>
		/// Min and Max are only switched on here and never back off, while Percent is overwritten
		/// on each call.
		/// </summary>
		public void Set(int uid, bool min, bool max, float percent)
		{
			DestructibleObjectState state = Get(uid);
			if (min)
			{
				state.Min = true;
			}
			
			if (max)
			{
				state.Max = true;
			}

			state.Percent = percent;
		}

		public void Reset()
		{
			_list.Clear();
			_completed.Clear();
		}
	}
	
	public class DestructibleObjectState
	{
		public readonly int Uid;

		public float		Percent;
		public bool			Min;
		public bool			Max;

		public DestructibleObjectState(int uid)
		{
			Uid = uid;
		}
		
		/// <summary>
		/// Spent energy is Percent times full energy, rounded down: 0.37 of 50 gives 18 spent and
		/// 32 still required.
		/// </summary>
		public int GetSpendEnergy(int fullEnergy)
		{
			return Mathf.FloorToInt(Percent * fullEnergy);
		}
		
		public int GetRequiredEnergy(int fullEnergy)
		{
			return fullEnergy - GetSpendEnergy(fullEnergy);
		}
	}
}
