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
}
/// <summary>
/// Состояние ресурсов игрока, счётчиков
/// </summary>
[Serializable]
public class ItemsState
{
    public List<ItemState> States = new List<ItemState>();

    public void SetDelta(string id, int delta, bool isFree, string source = null)
    {
        var state = States.FirstOrDefault(s => s.Id == id);
        if (state == null)
        {
            state = new ItemState { Id = id, Count = 0 };
            States.Add(state);
        }

        if (isFree && id == Constants.Items.Ruby && delta > 0)
        {
            Debug.LogError("Trying to add free rubies.");
            isFree = false;
        }

        if (isFree)
        {
            state.FreeCount += delta;
            if(state.FreeCount < 0)
            {
                state.Count += state.FreeCount;
                state.FreeCount = 0;
            }
        }
        else
        {
            state.Count += delta;
        }
        if (state.Count < 0)
        {
            state.Count = 0;
        }
        UIEventManager.OnEvent(new ItemCountChangedEvent(id, delta, state.Count, state.FreeCount, source));
    }

    public int GetItemCount(string id, bool withFree)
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
