using UnityEngine.EventSystems;

/// Input is blocked while any blocker is counted; one count for all callers, the argument is only the reason of the call.
public static class EventSystemController
{
    private static int _blockerCount;

    private static EventSystem _eventSystem;

    // Kept once found: a disabled event system is no longer EventSystem.current.
    public static EventSystem EventSystem => _eventSystem != null ? _eventSystem : _eventSystem = EventSystem.current;

    public static bool IsActiveAndEnabled => EventSystem != null && EventSystem.isActiveAndEnabled;

    public static void IncreaseBlockerCount(object reason = null)
    {
        _blockerCount++;
        UpdateEventSystem();
    }

    public static void DecreaseBlockerCount(object reason = null)
    {
        if (_blockerCount > 0)
            _blockerCount--;

        UpdateEventSystem();
    }

    public static void ResetBlockers()
    {
        _blockerCount = 0;
        UpdateEventSystem();
    }

    private static void UpdateEventSystem()
    {
        if (EventSystem != null)
            EventSystem.enabled = _blockerCount == 0;
    }
}
