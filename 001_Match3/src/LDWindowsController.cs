/*
 * Owns the editor's popup windows and tracks one focused window at a time. Init gives each
 * serialized window this controller, which hides the window, and indexes it by its WindowType.
 * OpenWindow shows the requested window with the background, and CloseWindow hides both unless the
 * window refuses to close.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

public class LDWindowsController : MonoBehaviour
{
    private LDMain main;

    [SerializeField]
    private List<LDBaseWindow> windows;

    private Dictionary<LDWindowType, LDBaseWindow> cachedWindows = new Dictionary<LDWindowType, LDBaseWindow>();

    [SerializeField]
    private GameObject background;

    private LDBaseWindow focusWindow;

    public void Init(LDMain main)
    {
        this.main = main;

        CacheWindows();
    }

    private void CacheWindows()
    {
        cachedWindows.Clear();
        for (int i = 0; i < windows.Count; i++)
        {
            windows[i].Init(this);
            // Dictionary.Add throws if two windows share a WindowType, so each type must appear
            // only once in the list.
            cachedWindows.Add(windows[i].WindowType, windows[i]);
        }
    }

    public void OpenWindow(LDWindowType windowType, LDBaseWindowModel model = null)
    {
        if (IsWindowOpened(windowType))
        {
            return;
        }

        // A type missing from the list throws KeyNotFoundException here.
        focusWindow = cachedWindows[windowType];
        focusWindow.Open(model);
        background.SetActive(true);
    }

    public void CloseWindow()
    {
        if (focusWindow != null && focusWindow.CanBeClosed)
        {
            background.SetActive(false);
            focusWindow.gameObject.SetActive(false);
            focusWindow = null;
        }
    }

    public bool IsWindowOpened(LDWindowType windowType)
    {
        return focusWindow != null && focusWindow.WindowType == windowType;
    }
}
