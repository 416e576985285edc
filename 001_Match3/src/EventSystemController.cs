using System.Collections.Generic;
using UnityEngine.EventSystems;

/// Input is blocked while any blocker is counted; blockers are counted by name.
public static class EventSystemController
{
    private static readonly Dictionary<string, int> Blockers = new Dictionary<string, int>();

    private static EventSystem _eventSystem;

    // Kept once found: a disabled event system is no longer EventSystem.current.
    public static EventSystem EventSystem => _eventSystem != null ? _eventSystem : _eventSystem = EventSystem.current;

    public static bool IsActiveAndEnabled => EventSystem != null && EventSystem.isActiveAndEnabled;

    public static void IncreaseBlockerCount(object blocker = null)
    {
        var name = GetName(blocker);
        Blockers.TryGetValue(name, out var count);
        Blockers[name] = count + 1;
        UpdateEventSystem();
    }

    public static void DecreaseBlockerCount(object blocker = null)
    {
        var name = GetName(blocker);
        if (!Blockers.TryGetValue(name, out var count))
            return;

        if (count > 1)
            Blockers[name] = count - 1;
        else
            Blockers.Remove(name);

        UpdateEventSystem();
    }

    public static void ResetBlockers()
    {
        Blockers.Clear();
        UpdateEventSystem();
    }

    private static string GetName(object blocker)
    {
        return blocker?.ToString() ?? string.Empty;
    }

    private static void UpdateEventSystem()
    {
        if (EventSystem != null)
            EventSystem.enabled = Blockers.Count == 0;
    }
}
