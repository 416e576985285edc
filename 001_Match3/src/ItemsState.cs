using System;
using System.Collections.Generic;
using System.Linq;
using Events.UIEvents;
using UnityEngine;
using Utils;

[Serializable]
public class ItemState
{
    public string Id;
    public int Count;
    public int FreeCount;
    public long InfiniteEndSeconds;

    public bool IsInfinite()
    {
        return InfiniteEndSeconds > TimeMachine.NowUnixSeconds(true);
    }

    // сколько секунд ещё действует бесконечный запас
    public long Duration()
    {
        return Math.Max(0, InfiniteEndSeconds - TimeMachine.NowUnixSeconds(true));
    }
}
/// <summary>
/// Состояние ресурсов игрока, счётчиков
/// </summary>
[Serializable]
public class ItemsState
{
    public List<ItemState> States = new List<ItemState>();

    public const string TransientPrefix = "transient_";

    public void SetDelta(string id, int delta, int freeDelta = 0, string source = null)
    {
        var state = GetItemState(id);

        if (freeDelta > 0 && id == Constants.Items.Ruby)
        {
            Debug.LogError("Trying to add free rubies.");
            delta += freeDelta;
            freeDelta = 0;
        }

        state.FreeCount += freeDelta;
        if(state.FreeCount < 0)
        {
            state.Count += state.FreeCount;
            state.FreeCount = 0;
        }
        state.Count += delta;
        if (state.Count < 0)
        {
            state.Count = 0;
        }
        UIEventManager.OnEvent(new ItemCountChangedEvent(id, delta, state.Count, state.FreeCount, source));
    }

    // бесконечный ресурс на время; продлевается, если уже действует
    public void AddInfinite(string id, int seconds, string source = null)
    {
        var state = GetItemState(id);
        long now = TimeMachine.NowUnixSeconds(true);
        state.InfiniteEndSeconds = Math.Max(state.InfiniteEndSeconds, now) + seconds;
        UIEventManager.OnEvent(new ItemCountChangedEvent(id, 0, state.Count, state.FreeCount, source));
    }

    public void SetAmount(string id, int count, int freeCount, string source = null)
    {
        var state = GetItemState(id);
        SetDelta(id, count - state.Count, freeCount - state.FreeCount, source);
    }

    // состояние ресурса; нет такого — заводится пустое
    public ItemState GetItemState(string id)
    {
        var state = States.FirstOrDefault(s => s.Id == id);
        if (state == null)
        {
            state = new ItemState { Id = id, Count = 0 };
            States.Add(state);
        }
        return state;
    }

    // временные (бесплатные) ресурсы хранятся отдельно под именем transient_<id>
    public int GetTransientCount(string id)
    {
        return GetItemCount(TransientPrefix + id, true);
    }

    public int GetItemCountWithTransient(string id, bool useTransient)
    {
        return GetItemCount(id, true) + (useTransient ? GetTransientCount(id) : 0);
    }

    public int GetItemCount(string id, bool withFree = true)
    {
        if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
        {
            return 100;
        }
        var state = States.FirstOrDefault(s => s.Id == id);
        if (state == null)
        {
            return 0;
        }

        var info = state.Count;
        if (withFree)
        {
            info += state.FreeCount;
        }
        return info;
    }

    public int GetFreeItemCount(string id)
    {
        var state = States.FirstOrDefault(s => s.Id == id);
        if (state == null)
        {
            return 0;
        }

        return state.FreeCount;
    }
}
