/*
 * Reads and changes the expedition resources stored in ExpeditionData. Energy and chargeable
 * dynamite live in their own objects and have separate switch branches, while every other resource
 * is a ResourceValue entry in a list, created at zero on first lookup. Adding or spending raises a
 * UI event with the change and the new total. Reward application sends expedition items to these
 * resources and all other rewards to player progress.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Expeditions.Map.Events;
using Events.UIEvents;

namespace LoadableContent.Expeditions.Resources
{
	public class ResourcesManager
	{
		private readonly ExpeditionData		_data;
		private readonly PlayerProgress		_playerProgress;

		public EnergyValue					Energy => _data.Energy;
		public DynamiteState				ChargeableDynamite => _data.ChargeableDynamite;
		
		public ResourcesManager(ExpeditionData data, PlayerProgress playerProgress)
		{
			_data							= data;
			_playerProgress					= playerProgress;
		}
		
		/// <summary>
		/// Every listed amount must be covered, and an empty list counts as enough.
		/// </summary>
		public bool IsEnough(List<ResourceValue> resources)
		{
			return resources.TrueForAll(value => IsEnough(value.Id, value.Value));
		}
		
		public bool IsEnough(ExpeditionResource id, int count)
		{
			if (id == ExpeditionResource.Energy)
			{
				return Energy.GetCurrent(false) >= count;
			}
			
			return GetResourceValue(id).Value >= count;
		}
		
		/// <summary>
		/// For energy and chargeable dynamite this returns a new snapshot holding the current
		/// count, so changing the snapshot does not touch the real value. Other ids return the
		/// stored entry, which is added at zero when missing.
		/// </summary>
		public ResourceValue GetResourceValue(ExpeditionResource id)
		{
			if (id == ExpeditionResource.Energy)
			{
				return new ResourceValue( ExpeditionResource.Energy, Energy.GetCurrent(false));
			}
			
			if (id == ExpeditionResource.ChargeableDynamite)
			{
				return new ResourceValue( ExpeditionResource.ChargeableDynamite, ChargeableDynamite.GetCount());
			}
			
			ResourceValue existing	= _data.Resources.Find(value => value.Id.Equals(id));
			if (existing != null)
			{
				return existing;
			}

			ResourceValue newValue	= new ResourceValue(id, 0);
			_data.Resources.Add(newValue);
			return newValue;
		}

		/// <summary>
		/// Each branch changes the resource first, then reports the added amount and the resulting
		/// total, passing price and source through.
		/// </summary>
		public void AddResource(ExpeditionResource resource, int value, int price = 0, string source = "")
		{
			switch (resource) {
				case ExpeditionResource.Energy:
					Energy.Add(value);
					UIEventManager.OnEvent(new ItemCountChangedEvent(resource.ToString(), value, Energy.GetCount(), price, source));
					break;
				case ExpeditionResource.ChargeableDynamite:
					ChargeableDynamite.Add(value);
					UIEventManager.OnEvent(new ItemCountChangedEvent(resource.ToString(), value, ChargeableDynamite.GetCount(), price, source));
					break;
				default:	
					ResourceValue temp = GetResourceValue(resource);
					temp.Add(value);
					UIEventManager.OnEvent(new ItemCountChangedEvent(resource.ToString(), value, temp.GetCount(), price, source));
					break;
			}

		}
		
		public void SpendResources(IEnumerable<ResourceValue> resources, string source)
		{
			foreach (ResourceValue value in resources)
			{
				SpendResource(value.Id, value.Value, source);
			}
		}
		
		/// <summary>
		/// Spending energy raises an energy event instead of a count event. Spending stars also
		/// adds to the SpentStars total before their entry is reduced.
		/// </summary>
		public void SpendResource(ExpeditionResource resource, int value, string source)
		{
			switch (resource) {
				case ExpeditionResource.Energy:
					Energy.Remove(value);
					UIEventManager.OnEvent(new EnergyEvent("EnergyEvent.SPEND"));
					break;
				case ExpeditionResource.ChargeableDynamite:
					ChargeableDynamite.Use(value);
					UIEventManager.OnEvent(new ItemCountChangedEvent(resource.ToString(), -value, ChargeableDynamite.GetCount(), 0, source));
					break;
				default:
					if (resource == ExpeditionResource.Stars)
					{
						_data.SpentStars += value;
					}

					ResourceValue temp = GetResourceValue(resource);
					temp.Remove(value);
					UIEventManager.OnEvent(new ItemCountChangedEvent(resource.ToString(), -value, temp.GetCount(), 0, source));
					break;
			}
		}

		/// <summary>
		/// Gives the remaining need for each required resource, floored at zero: require 10 and
		/// spent 4 gives 6, and spent 12 gives 0. A resource absent from spent counts as nothing
		/// spent, and the output follows the order of require.
		/// </summary>
		public List<ResourceValue> GetRequirement(List<ResourceValue> require, List<ResourceValue> spent)
		{
			List<ResourceValue> values = new List<ResourceValue>();
			foreach (ResourceValue required in require)
			{
				ResourceValue spentValue = spent.Find(value => value.Id == required.Id);
				int count = UnityEngine.Mathf.Clamp(required.Value - (spentValue != null ? spentValue.Value : 0), 0, int.MaxValue);
				values.Add(new ResourceValue(required.Id, count));
			}

			return values;
		}

		/// <summary>
		/// Only item rewards whose id equals the enum name of one of the three expedition item
		/// types qualify.
		/// </summary>
		public static bool IsEEReward(Reward reward)
		{
			return reward.Type == RewardType.Item && (
				reward.Id.Equals(Enum.GetName(typeof(ItemType), ItemType.EEDynamite)) ||
				reward.Id.Equals(Enum.GetName(typeof(ItemType), ItemType.EEEnergy)) ||
				reward.Id.Equals(Enum.GetName(typeof(ItemType), ItemType.EEChargeableDynamite)));
		}

		/// <summary>
		/// Items without a mapping give None, which ApplyRewards logs as an error.
		/// </summary>
		private ExpeditionResource ItemTypeToResourceType(ItemType item)
		{
			switch (item)
			{
				case ItemType.EEDynamite:
					return ExpeditionResource.Dynamite;
				case ItemType.EEChargeableDynamite:
					return ExpeditionResource.ChargeableDynamite;
				case ItemType.EEEnergy:
					return ExpeditionResource.Energy;
				default:
					return ExpeditionResource.None;
			}
		}

		/// <summary>
		/// Expedition items are added to expedition resources with price 0, and EEDynamite becomes
		/// the list-backed Dynamite entry. Other rewards go to RewardHelper together with player
		/// progress.
		/// </summary>
		public void ApplyRewards(StateAdapter stateAdapter, IEnumerable<Reward> rewards, string source)
		{
			foreach (Reward reward in rewards)
			{
				if (IsEEReward(reward))
				{
					ExpeditionResource resource = ItemTypeToResourceType(reward.Item);
					if (resource != ExpeditionResource.None)
					{
						AddResource(resource, reward.Count, 0, source);
					}
					else
					{
						UnityEngine.Debug.LogError("Can't convert " + reward.Serialize() + "ExpeditionResource");
					}
				}
				else
				{
					RewardHelper.ApplyReward(_playerProgress, stateAdapter, reward, 0, source);
				}
			}
		}
		
		public void ApplyRewards(GameSession gameSession, IEnumerable<Reward> rewards, string source)
		{
			ApplyRewards(gameSession.GetState(), rewards, source);
		}
		
		/// <summary>
		/// Each entry's event is raised with its negative amount before Remove brings the entry to
		/// zero, so the event still carries the old value. The source is "admin".
		/// </summary>
		public void Reset()
		{
			foreach (ResourceValue value in _data.Resources)
			{
				UIEventManager.OnEvent(new ItemCountChangedEvent(value.Id.ToString(), -value.Value, 0, 0, "admin"));
				value.Remove(value.Value);
			}
		}

		/// <summary>
		/// Zeroes a single resource the same way, first creating a zero entry if it is a list
		/// resource that has never been looked up.
		/// </summary>
		public void Reset(ExpeditionResource resourceId)
		{
			ResourceValue value = GetResourceValue(resourceId);
			UIEventManager.OnEvent(new ItemCountChangedEvent(value.Id.ToString(), -value.Value, 0, 0, "admin"));
			value.Remove(value.Value);
		}
	}
}
