/*
 * Serializable reward with a type, an id and a count that defaults to 1. Id yields the Item enum
 * name unless Item is None, and Serialize writes the reward as Type=Id=Count.
 */
using System;
using Welrafen.MCMU.GD;
using UnityEngine;

[Serializable]
public class Reward
{
	public RewardType Type;
	public ItemType Item;
	public int Count = 1;

	private string _id;

	public Reward()
	{
	}

	public Reward(RewardType rewardType, string id, int count)
	{
		Type = rewardType;
		Id = id;
		Count = count;
	}

	public string Id
	{
		get => Item == ItemType.None ? _id : Item.ToString();
		private set => _id = value;
	}

	public string Serialize()
	{
		return string.Format("{0}={1}={2}", Type, Id, Count);
	}

	public Reward Clone()
	{
		return new Reward(Type, Id, Count);
	}
}
