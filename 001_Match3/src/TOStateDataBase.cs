/*
 * Base state for a timed offer, where the second-stamps StartedSec and FinishedSec, with 0 meaning
 * not yet happened, derive an Available, Started or Finished state. Start and FinishOffer write
 * those stamps from TimeHelper, and FinishOffer also raises an OfferFinishedEvent. Expiry is
 * chosen in priority order: DeferredExpire first, then an activated last-chance window, then the
 * distribution type.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Events.UIEvents;
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public abstract class ToStateDataBase
{
	public readonly string Id;

	public long StartedSec;
	public long FinishedSec;

	public OfferFinishReason FinishReason;
	public readonly DistributionData DistributionData;

	public readonly LastChanceData LastChanceData;
	
	[NonSerialized]
	public bool DeferredExpire;
	
	protected ToStateDataBase(string id, bool lastChance, DistributionData distributionData)
	{
		
		Id = id;
		DistributionData = distributionData;
		LastChanceData = new LastChanceData(lastChance);
	}

	/// <summary>
	/// A finished-but-never-started state is repaired in place by setting StartedSec to FinishedSec
	/// - 1, so FinishedSec 5000 gives StartedSec 4999 and the result is Finished; this means
	/// IsActive and IsReadyToStart can change StartedSec.
	/// </summary>
	TOCompleteState GetCompleteState()
	{
		if (!IsStarted() && !IsFinished())
		{
			return TOCompleteState.Available;
		}

		if (IsStarted() && !IsFinished())
		{
			return TOCompleteState.Started;
		}

		if (IsFinished() && !IsStarted())
		{
			StartedSec = FinishedSec - 1;
		}
		
		if (IsStarted() && IsFinished())
		{
			return TOCompleteState.Finished;
		}
				
		Debug.LogError("Uknown offer complete state! " + Id);
		return TOCompleteState.Finished;
	}

	public bool IsActive()
	{
		var completeState = GetCompleteState();
		return completeState == TOCompleteState.Available || completeState == TOCompleteState.Started;
	}

	public bool IsReadyToStart()
	{
		var completeState = GetCompleteState();
		return completeState == TOCompleteState.Available;
	}

	public bool IsStarted()
	{
		return StartedSec != 0;
	}

	public bool IsFinished()
	{
		return FinishedSec != 0;
	}

	public void Start()
	{		
		StartedSec = TimeHelper.NowTotalSeconds();
	}
	
	public long GetTimerInSeconds()
	{
		// Negative remaining time is clamped to 0, so an offer that expired 100 s ago reports 0.
		return (long)Mathf.Clamp((GetExpireTime() - TimeHelper.NowTotalSeconds()), 0, float.MaxValue);
	}

	public void FinishOffer(OfferFinishReason reason)
	{
		FinishedSec = TimeHelper.NowTotalSeconds();		
		FinishReason = reason;

		UIEventManager.OnEvent(new OfferFinishedEvent(Id, reason));
	}

	public long GetFinishedSec()
	{
		return FinishedSec;
	}
	
	public long GetExpireTime()
	{
		// While this non-serialized flag is set, expiry is always 1000 s ahead of now, so the
		// timer never runs out.
		if (DeferredExpire) return TimeHelper.NowTotalSeconds() + 1000L; 
		if (LastChanceData.IsLastChanceActivated())
		{
			return LastChanceData.GetExpireTime();
		}

		// "fixed" uses the absolute Till; "float" counts from the start, so StartedSec 1000 with
		// Duration 3600 expires at 4600; any other string throws.
		if (DistributionData.Distribution == "fixed")
		{
			return DistributionData.Till;
		}

		if (DistributionData.Distribution == "float")
		{
			return StartedSec + DistributionData.Duration;
		}

		throw new Exception("Unknown distibution type: " + DistributionData.Distribution);
	}
}
