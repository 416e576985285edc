/*
 * Tracks a player's lives on top of RechargeableValue, reusing its recharge and infinite-mode
 * logic through wrappers with life-based names. The constructor plugs in the limits as delegates.
 * Value changes reported through CallValueChanged also raise a UI event. Three private fields kept
 * beside the base state are reachable only through the Migration accessors.
 */
using System;
using Events.UIEvents;

public class LivesState : RechargeableValue
{
    public const string DEFAULT_LIFE_TYPE = "Default";
    public string Type { get; set; }

    /// <summary>
    /// Kept apart from the base state and read or written only through the Migration methods below.
    /// </summary>
    private long _livesRefillTimeEnd;
    private int _extraLives;
    private long _infinitуLivesTimeEnd;

    public LivesState()
    {
        // The limits are delegates read on each use, so they follow Utils.Constants without
        // rebuilding this object; InfiniteValue is fixed at 999.
        MaxValue = () => Utils.Constants.MaxLives;
        TickToRechargeOne = () => Utils.Constants.TicksForRefillOneLife;
        SecondsToRechargeOne = () => Utils.Constants.SecondsForRefillOneLife;
        InfiniteValue = () => 999;
    }

    public bool IsInfiniteLives()
    {
        return IsInfinite();
    }

    public long GetTicksInfiniteLives()
    {
        return GetTicksInfinite();
    }

    public void CompleteInfiniteLives()
    {
        CompleteInfinite();
    }

    protected override void CallValueChanged(int delta)
    {
        // The base notification runs first, then the UI receives the same delta through
        // LivesCountChangedEvent.
        base.CallValueChanged(delta);
        UIEventManager.OnEvent(new LivesCountChangedEvent(delta));
    }

    public bool IsMaxLives()
    {
        return IsMax();
    }

    public bool HasLives()
    {
        return HasAny();
    }

    public bool HasExtraLives()
    {
        return HasExtra();
    }

    public int GetCurrentLives(bool ignoreInfinite = false)
    {
        return GetCurrent(ignoreInfinite);
    }

    public void RemoveOneLife()
    {
        RemoveOne();
    }

    public void AddLives(int count)
    {
        Add(count, true);
    }

    public void AddInfiniteLives(int durationSeconds)
    {
        AddInfinite(durationSeconds);
    }

    public long GetTicksLeftToNextLife()
    {
        return GetTicksLeftToNextRecharge();
    }

    public long GetTicksLeftToFullLives()
    {
        return GetTicksLeftToFullRecharge();
    }

    #region Migration
    public long Migration_GetLivesRefillTimeEnd()
    {
        return _livesRefillTimeEnd;
    }

    public int Migration_GetExtraLives()
    {
        return _extraLives;
    }

    public long Migration_GetInfinitуLivesTimeEnd()
    {
        return _infinitуLivesTimeEnd;
    }

    public void Migration_SetLivesRefillTimeEnd(long value)
    {
        _livesRefillTimeEnd = value;
    }

    public void Migration_SetExtraLives(int value)
    {
        _extraLives = value;
    }

    public void Migration_SetInfinitуLivesTimeEnd(long value)
    {
        _infinitуLivesTimeEnd = value;
    }
    #endregion
}
