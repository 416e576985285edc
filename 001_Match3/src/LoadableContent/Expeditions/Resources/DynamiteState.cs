/*
 * Models chargeable dynamite as whole charges in SubCount plus a fill fraction in Percent toward
 * the next charge.
 */
using System;
using UnityEngine;

namespace LoadableContent.Expeditions.Resources
{
	public class DynamiteState : IExpeditionValue
	{
		public int SubCount;
		public float Percent;
		
		[field: NonSerialized]
		public event Action<IExpeditionValue, int> OnValueChanged = (value, i) => {};

		/// <summary>
		/// Any whole charge counts as fully ready, whatever Percent is.
		/// </summary>
		public float GetPercent()
		{
			if (SubCount > 0)
			{
				return 1f;
			}
			
			return Percent;
		}
		
		public bool IsReady()
		{
			return GetPercent() >= 1f;
		}

		/// <summary>
		/// A full fill counts as one more charge, so SubCount 2 with Percent 1 gives 3.
		/// </summary>
		public int GetCount()
		{
			return (Percent >= 1f ? 1 : 0) + SubCount;
		}
		
		public bool CanUse()
		{
			return  GetCount() > 0;
		}

		public int GetMax()
		{
			return int.MaxValue;
		}

		public void Add(int count)
		{
			SubCount += count;
			OnValueChanged?.Invoke(this, 0);
		}
		
		public int DeltaToMax()
		{
			int count = this.GetCount();
			return GetMax() - count;
		}

		/// <summary>
		/// Filling is ignored once ready, including while whole charges remain, and the result is
		/// clamped to 0..1.
		/// </summary>
		public void AddPercent(float value)
		{
			if (IsReady())
			{
				return;
			}
			
			Percent		= Mathf.Clamp01(Percent + value);
			OnValueChanged?.Invoke(this, 0);
		}

		/// <summary>
		/// Whole charges are used first. Only when none remain is the fill emptied, whatever count
		/// is.
		/// </summary>
		public void Use(int count)
		{
			if (SubCount > 0)
			{
				SubCount -= count;
			}
			else
			{
				Percent = 0f;
			}
			
			OnValueChanged?.Invoke(this, 0);
		}
	}
}
