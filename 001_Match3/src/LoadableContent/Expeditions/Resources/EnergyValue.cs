/*
 * Adapts the rechargeable energy counter to the expedition value interface. Being ready and being
 * usable both mean it has any energy.
 */
using System;
using UnityEngine;

namespace LoadableContent.Expeditions.Resources
{
	public class EnergyValue : RechargeableValue, IExpeditionValue
	{
		public int GetCount()
		{
			return GetCurrent(false);
		}
		
		public float GetPercent()
		{
			return Mathf.Clamp01((float) GetCount() / (float) GetMax());
		}
		
		public bool IsReady()
		{
			return HasAny();
		}
		
		public bool CanUse()
		{
			return HasAny();
		}
		
		/// <summary>
		/// Every change notification from the base is forwarded to OnValueChanged with the same
		/// delta, so listeners bound through the interface see each change the base reports.
		/// </summary>
		protected override void CallValueChanged(int delta)
		{
			base.CallValueChanged(delta);
			this.OnValueChanged(this, delta);
		}

		public void Add(int count)
		{
			Add(count, true);
		}
		
		[field: NonSerialized]
		public event Action<IExpeditionValue, int> OnValueChanged = (value, i) => {};
	}
}
