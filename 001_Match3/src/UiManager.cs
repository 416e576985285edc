/*
 * Static registry that creates, finds, tracks and destroys UI screens. UIPool holds every created
 * screen, and VisibleUI lists screens registered through AddToVisibleUI. RealVisibleUI is a
 * filtered snapshot of VisibleUI, rebuilt after each change made through AddToVisibleUI,
 * RemoveFromVisibleUI, Destroy<T> or DestroyOther<T>. LateUpdate compares the snapshot's count
 * with the last one and raises a UIManagerChanged event when it differs. _existTypes marks types
 * whose creation has started but not finished, so visibility checks already report them.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UI;
using UI.Components;
using UI.TownCheatUI;
using UI.TownMainUI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Utils;
using Object = UnityEngine.Object;

public static class UiManager
{
    private static readonly List<UiBase> UIPool = new List<UiBase>();
    private static readonly List<UiBase> VisibleUI = new List<UiBase>();
    private static readonly List<GameObject> UIPrefabs = new List<GameObject>();
    private static readonly List<Type> _existTypes = new List<Type>();

    private static List<UiBase> RealVisibleUI = new List<UiBase>();
    private static int _visibleCount;
    private static int _previousVisibleCount;

    /// <summary>
    /// Runs once before the first use of any member, instantiating the EventSystem prefab and
    /// keeping it alive across scene loads.
    /// </summary>
    static UiManager()
    {
        var eventSystem = ResourcesHelper.InstantiatePrefabFromResources<GameObject>(UIPath.FromPrefabName<GameObject>("EventSystem"), true);
        UnityEngine.Object.DontDestroyOnLoad(eventSystem.Instance);
    }

    public static bool IsAnyVisibleUi()
    {
        return _visibleCount > 0;
    }

    public static bool IsTypeVisible<T>(bool inherit)
        where T : UiBase
    {
        return IsTypeVisible(typeof(T), inherit);
    }

    /// <summary>
    /// Also true while a matching type is still being created, before any instance is pooled; with
    /// inherit, only subclasses count for the pending check, while GetUI also matches the exact
    /// type.
    /// </summary>
    public static bool IsTypeVisible(Type type, bool inherit)
    {
        var containsExistingType = _existTypes.Exists(t =>
        {
            return inherit ? t.IsSubclassOf(type) : t == type;
        });
        var uiBase = GetUI(type, inherit);

        return containsExistingType || uiBase != null && uiBase.State != UiBase.UIBaseState.Hidden;
    }

    /// <summary>
    /// Skips IAlwaysVisibleUI screens and those whose IsVisible is false.
    /// </summary>
    private static List<UiBase> GenereateRealvisible()
    {
        var list = new List<UiBase>();
        
        foreach (var ui in VisibleUI)
        {
            if (ui is IAlwaysVisibleUI)
                continue;
            if (ui.IsVisible())
            {
                list.Add(ui);
            }
        }
        return list;
    }

    /// <summary>
    /// Setting the previous count to -1 first makes the next LateUpdate raise the event even if the
    /// visible count did not change.
    /// </summary>
    private static void UpdateRealVisible()
    {
        ForceVibilityChanged();
        RealVisibleUI = GenereateRealvisible();
        _visibleCount = RealVisibleUI.Count;
    }

    public static List<UiBase> GetRealVisible()
    {
        return RealVisibleUI;
    }

    /// <summary>
    /// Counts non-null snapshot entries not reporting IsAlwaysVisible and raises the event only
    /// when that count differs from the last one.
    /// </summary>
    public static void LateUpdate()
    {
        var newVisibleUIsCount = GetRealVisible().Count(ui => ui != null && !ui.IsAlwaysVisible());

        if (newVisibleUIsCount != _previousVisibleCount)
            ThrowVisibilityChanged(newVisibleUIsCount);

        _previousVisibleCount = newVisibleUIsCount;
    }

    private static void ForceVibilityChanged()
    {
        _previousVisibleCount = -1;
    }
    
    public static void Update()
    {
    }

    /// <summary>
    /// A screen already pooled under this path is reused and onComplete runs at once; otherwise the
    /// type is marked pending, input is blocked, and the instance is configured, pooled and
    /// deactivated when Addressables finishes. The blocker label must be the same string in the
    /// increase and decrease calls.
    /// </summary>
    public static void CreateUI<T>(GameSession gameSession, UIPath path, Action<T> onComplete)
        where T : UiBase
    {
        var uiScreen = GetUI<T>(path);
        if (uiScreen != null)
        {
            uiScreen.SetGameSession(gameSession);

            onComplete(uiScreen);
            return;
        }
        OnCreate<T>();
        
        EventSystemController.IncreaseBlockerCount("CreateUI " + typeof(T));
        Addressables.InstantiateAsync(path.Path).Completed += (AsyncOperationHandle<GameObject> operation) =>
        {
            _existTypes.Remove(typeof(T));
            
            uiScreen = operation.Result.GetComponent<T>();
            uiScreen.UiPath = path;

            if (uiScreen.UICameraRender && uiScreen.Canvas != null)
            {
                // Half the camera's clip span: near 0.3 and far 1000 give 499.85.
                float depth = (UICamera.Instance.Camera.farClipPlane - UICamera.Instance.Camera.nearClipPlane) / 2;
                uiScreen.Canvas.planeDistance = depth;
            }

            var uiScreenGameObject = uiScreen.gameObject;
            // Gives the raycaster on the root a back-reference to its screen.
            uiScreenGameObject.GetComponentSafe<GuiGraphicRaycaster>().ThisScreen = uiScreen;
            uiScreenGameObject.name = path.Path;
            uiScreen.SetGameSession(gameSession);

            UIPool.Add(uiScreen);

            uiScreen.gameObject.SetActive(false);

            EventSystemController.DecreaseBlockerCount("CreateUI " + typeof(T));
            
            onComplete.CallSafe(uiScreen);
        };
    }

    private static void OnCreate<T>()
        where T : UiBase
    {
        var type = typeof(T);
        _existTypes.Add(type);
    }

    /// <summary>
    /// Synchronous path: looks up by path and builds the screen on the spot if absent; an existing
    /// screen just gets the new session.
    /// </summary>
    public static T GetOrCreateUi<T>(GameSession gameSession, UIPath path)
        where T : UiBase
    {
        var screen = GetUI<T>(path);
        if (screen == null)
        {
            return (T)CreateUi<T>(gameSession, path);
        }

        screen.SetGameSession(gameSession);

        return screen;
    }

    public static T GetOrCreateUi<T>(GameSession gameSession) where T : UiBase
    {
        return GetOrCreateUi<T>(gameSession, UIPath.FromType<T>());
    }

    /// <summary>
    /// Passes a null session, so an already pooled screen of this type also has its session set to
    /// null before being hidden.
    /// </summary>
    public static T Prewarm<T>() where T : UiBase
    {
        var screen = GetOrCreateUi<T>(null);
        screen.Hide();

        return screen;
    }

    /// <summary>
    /// Tries the windows container first and falls back to Resources. The pending mark is set and
    /// cleared within this call. With KeepPrefabInMemory the source prefab's game object is
    /// recorded once in UIPrefabs.
    /// </summary>
    private static UiBase CreateUi<T>(GameSession gs, UIPath path)
        where T : UiBase
    {
        OnCreate<T>();
        UIInstance instance = null;
        if (WindowsContainer.instance != null)
        {
            instance = WindowsContainer.instance.InstantiatePrefab<T>(true);
        }

        if (instance == null)
        {
            instance = ResourcesHelper.InstantiatePrefabFromResources<T>(path, true);
        }

        var screen = instance.GetInstance<T>();
        screen.UiPath = path;

        if (screen.UICameraRender && screen.Canvas != null)
        {
            float depth = (UICamera.Instance.Camera.farClipPlane - UICamera.Instance.Camera.nearClipPlane) / 2;
            screen.Canvas.planeDistance = depth;
        }

        var screenGameObject = screen.gameObject;
        screenGameObject.GetComponentSafe<GuiGraphicRaycaster>().ThisScreen = screen;
        screenGameObject.name = path.Path;
        screen.SetGameSession(gs);

        UIPool.Add(screen);

        if (screen.KeepPrefabInMemory)
        {
            var sp = instance.Prefab as UiBase;
            if (!UIPrefabs.Contains(sp.gameObject))
                UIPrefabs.Add(sp.gameObject);
        }

        _existTypes.Remove(typeof(T));
        
        return screen;
    }

    /// <summary>
    /// Returns the first screen with an equal UiPath; the as cast yields null when that screen is
    /// not a T.
    /// </summary>
    public static T GetUI<T>(UIPath uiPath)
        where T : UiBase
    {
        return UIPool.Find(ui => ui.UiPath.Equals(uiPath)) as T;
    }

    public static T GetUI<T>(bool inherit = false)
        where T : UiBase
    {
        return GetUI(typeof(T), inherit) as T;
    }

    public static bool IsVisible<T>()
        where T : UiBase
    {
        var ui = GetUI(typeof(T)) as T;
        return ui != null && ui.IsVisible();
    }

    /// <summary>
    /// Returns the first pool entry in insertion order; with inherit both subclasses and the exact
    /// type match.
    /// </summary>
    public static UiBase GetUI(Type type, bool inherit = false)
    {
        foreach (var ui in UIPool)
        {
            if (inherit && ui.GetType().IsSubclassOf(type))
            {
                return ui;
            }
            
            if (ui.GetType() == type)
            {
                return ui;
            }
        }

        return null;
    }
    
    /// <summary>
    /// A screen is never added twice, since IsSubclassOf is false for the type itself.
    /// </summary>
    public static List<UiBase> GetAllUI(Type type, bool inherit = false)
    {
        var res = new List<UiBase>();
        foreach (var ui in UIPool)
        {
            if (inherit && ui.GetType().IsSubclassOf(type))
            {
                res.Add(ui);
            }
            
            if (ui.GetType() == type)
            {
                res.Add(ui);
            }
        }

        return res;
    }

    /// <summary>
    /// Matches the exact type only and destroys just the first such screen.
    /// </summary>
    public static void Destroy<T>()
        where T : UiBase
    {
        var ui = GetUI<T>();
        if (ui == null)
        {
            return;
        }

        ui.Destroy();
        UpdateRealVisible();
    }

    public static void DestroyAll()
    {
        // Iterates a copy so the loop stays valid if Destroy removes the screen from UIPool.
        var uis = UIPool.ToList();
        for (var i = 0; i < uis.Count; i++)
        {
            uis[i].Destroy();
        }
    }

    // all the windows but those of type T (the loading window that stays over the scene change)
    public static void DestroyOther<T>()
        where T : UiBase
    {
        var uis = UIPool.ToList();
        for (var i = 0; i < uis.Count; i++)
        {
            // The is test also keeps subclasses of T.
            if (!(uis[i] is T))
                uis[i].Destroy();
        }
        UpdateRealVisible();
    }

    /// <summary>
    /// Destroys every screen and resets all lists and counters to an empty state.
    /// </summary>
    public static void Dispose()
    {
        UIPool.ToList().Do(ui => { ui.Destroy(); });
        UIPool.Clear();
        VisibleUI.Clear();
        UIPrefabs.Clear();
        RealVisibleUI.Clear();

        _visibleCount = 0;
        _previousVisibleCount = 0;
        _existTypes.Clear();
    }

    /// <summary>
    /// Undestroyable screens are cleared and kept in every list; all others are destroyed and
    /// removed. The previous count is set equal to the current one, so the next LateUpdate raises
    /// an event only if its count differs.
    /// </summary>
    public static void Clear()
    {
        UIPool.ToList().Do(ui =>
        {
            if (ui.IsUndestroyable)
            {
                ui.Clear();
            }
            else
            {
                ui.Destroy();
            }
        });
        UIPool.RemoveAll(a => !a.IsUndestroyable);
        VisibleUI.RemoveAll(a => !a.IsUndestroyable);
        UIPrefabs.Clear();
        RealVisibleUI.RemoveAll(a => !a.IsUndestroyable);
        _visibleCount = RealVisibleUI.Count;
        _previousVisibleCount = _visibleCount;
        _existTypes.Clear();
    }

    /// <summary>
    /// Stops at the first blocking screen: one being touched, or a visible IRaycastBlocker.
    /// </summary>
    public static bool IsInputBlockedByUi
    {
        get
        {
            var op = false;
            foreach (var uiScreen in UIPool)
            {
                op |= IsBlocked(uiScreen);
                if (op)
                    break;
            }
            return op;
        }
    }

    public static bool IsBlocked(UiBase screen)
    {
        return screen.IsUiTouched || screen.IsVisible() && screen is IRaycastBlocker;
    }

    public static bool CurrentPoolContains<T>()
    {
        return UIPool.Any(ui => ui.IsVisible() && ui is T);
    }

    public static void RemoveFromUIPool(UiBase ui)
    {
        UIPool.Remove(ui);
    }

    /// <summary>
    /// Ignores IAlwaysVisibleUI screens and duplicates, returning false. When the new screen is a
    /// window with a dark backdrop, the latest-added visible window with one has it hidden
    /// instantly, so only one backdrop shows; the result is true when that happened.
    /// </summary>
    public static bool AddToVisibleUI(UiBase ui)
    {
        if (ui is IAlwaysVisibleUI)
            return false;

        if (VisibleUI.Contains(ui))
            return false;


        var uiBaseRes = false;

        if (ui is WindowUIBase screen && screen.HasDark())
        {
            for (var i = VisibleUI.Count - 1; i >= 0; i--)
            {
                if (!(VisibleUI[i] is WindowUIBase visibleScreen) || !visibleScreen.HasDark())
                    continue;

                visibleScreen.DarkInstantHide();
                uiBaseRes = true;
                break;
            }
        }

        VisibleUI.Add(ui);

        UpdateRealVisible();

        return uiBaseRes;
    }

    private static void ThrowVisibilityChanged(int count)
    {
        Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.UIManagerChanged(count));
    }

    /// <summary>
    /// After removal, a window with a dark backdrop restores the backdrop of the latest remaining
    /// window that has one, returning true if it did.
    /// </summary>
    public static bool RemoveFromVisibleUI(UiBase ui)
    {
        if (!VisibleUI.Contains(ui))
            return false;

        VisibleUI.Remove(ui);

        var uiBaseRes = false;

        if (ui is WindowUIBase screen && screen.HasDark())
        {
            for (var i = VisibleUI.Count - 1; i >= 0; i--)
            {
                if (!(VisibleUI[i] is WindowUIBase visibleScreen) || !visibleScreen.HasDark())
                    continue;

                visibleScreen.DarkInstantShow();
                uiBaseRes = true;
                break;
            }
        }

        UpdateRealVisible();


        return uiBaseRes;
    }
    
    public static bool IsAnyVisibleUIIncludeIAlwaysVisibleExceptHud()
    {
        return GetVisibleUIIncludeIAlwaysVisibleExceptHud().Count > 0;
    }

    /// <summary>
    /// Reads UIPool rather than the snapshot, so IAlwaysVisibleUI screens are included; only the
    /// four listed exact types are excluded, not their subclasses.
    /// </summary>
    public static List<UiBase> GetVisibleUIIncludeIAlwaysVisibleExceptHud()
    {
        return UIPool.Where((a) => a.IsVisible() 
                                   && a.GetType() != typeof(TownMainUI) 
                                   && a.GetType() != typeof(Match3MainUI) 
                                   && a.GetType() != typeof(TownCheatUI) 
                                   && a.GetType() != typeof(Match3CheatUi)).ToList();
    }

    /// <summary>
    /// Calls InstantClose on each visible WindowUIBase from a list built before the loop.
    /// </summary>
    public static void CloseAllWindows()
    {
        foreach (var ui in GetVisibleUIIncludeIAlwaysVisibleExceptHud())
        {
            if (ui is WindowUIBase window && window != null)
            {
                window.InstantClose();
            }
        }
    }
}
