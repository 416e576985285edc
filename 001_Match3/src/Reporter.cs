using UnityEngine;

/// <summary>The in-game log reporter; reloading the game tears it down with the other singletons.</summary>
public class Reporter : MonoBehaviour
{
    private static Reporter _instance;

    private void Awake()
    {
        _instance = this;
    }

    public static void Dispose()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }
}
