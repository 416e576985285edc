/*
 * Holds a signed resource amount keyed by resource id, plus a small type that pairs a current
 * amount with a full amount.
 */
using System;
using UnityEngine;

namespace LoadableContent.Expeditions.Resources
{
	public class ResourceValueRequirement
	{
		public ResourceValue Current { get; }
		public ResourceValue Full { get; }
		
		
		public ResourceValueRequirement(ResourceValue current, ResourceValue full)
		{
			Current = current;
			Full		= full;
		}
	}
	
	[Serializable]
	public class ResourceValue : IExpeditionValue
	{
		public ExpeditionResource		Id;
		public int						Value;
		/// <summary>
		/// The event is excluded from serialization and hidden in the inspector. Its empty default
		/// lets it be raised without a null check.
		/// </summary>
		[field: HideInInspector, NonSerialized]
		public event Action<IExpeditionValue, int> OnValueChanged = (value, i) => {};

		public ResourceValue() { }

		public ResourceValue(ExpeditionResource id, int value) 
		{
			Id						= id;
			Value					= value;		
		}
		
		public void Add(int count)
		{
			Value					+= count;
			OnValueChanged(this, count);
		}
		
		public int DeltaToMax()
		{
			int count = this.GetCount();
			return GetMax() - count;
		}
		
		/// <summary>
		/// No lower bound is applied, and the event receives the same positive count that Add
		/// passes.
		/// </summary>
		public void Remove(int count)
		{
			Value					-= count;
			OnValueChanged(this, count);
		}

		public int GetCount()
		{
			return Value;
		}
		
		/// <summary>
		/// Any nonzero amount, including a negative one, reports as full.
		/// </summary>
		public float GetPercent()
		{
			if (Value != 0)
			{
				return 1f;
			}
			
			return 0f;
		}
		public bool IsReady()
		{
			return Value > 0;
		}
		
		public bool CanUse()
		{
			return  Value > 0;
		}
		
		public int GetMax()
		{
			return int.MaxValue;
		}

		public override string ToString()
		{
			return $"id: {Id} count:{Value}";
		}
	}
}
