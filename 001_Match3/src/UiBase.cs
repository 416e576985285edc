using System.Reflection;
using Events.UIEvents;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public abstract class UiBase : MonoBehaviour
{
    public enum UIBaseState
    {
        Hidden,
        Visible,
        TweenIn,
        TweenOut
    }

    [SerializeField] protected CanvasGroup _canvasGroup;
    [SerializeField] private bool _uiCameraRender = true;
    [SerializeField] private bool _keepPrefabInMemory;
    [SerializeField] private bool _isUndestroyable;
    [SerializeField] private bool _isBlockingTouches = true;
    [SerializeField] private bool _isPhysicalClosable = true;

    private bool? _physicalClosable;

    protected bool IsAlwaysVibisleFlag;

    public UIPath UiPath { get; set; }
    public UIBaseState State { get; protected set; } = UIBaseState.Hidden;
    public bool IsUiTouched { get; set; }
    public bool UICameraRender => _uiCameraRender;
    public virtual bool KeepPrefabInMemory => _keepPrefabInMemory;
    public bool IsUndestroyable => _isUndestroyable;
    public bool IsBlockingTouches => _isBlockingTouches;
    public Canvas Canvas => GetComponent<Canvas>();
    /// Whether the device's back button closes this screen.
    public bool IsPhysicalClosableFlag => _physicalClosable ?? _isPhysicalClosable;
    protected GameSession GameSession { get; private set; }

    protected virtual void Awake()
    {
        if (_canvasGroup == null)
            _canvasGroup = GetComponent<CanvasGroup>();
    }

    protected virtual void OnEnable()
    {
        UIEventManager.OnEventAction += OnUiEvent;
    }

    protected virtual void OnDisable()
    {
        UIEventManager.OnEventAction -= OnUiEvent;
        IsUiTouched = false;
    }

    private void OnDestroy()
    {
        UiManager.RemoveFromVisibleUI(this);
        UiManager.RemoveFromUIPool(this);
        OnDoDestroy();
    }

    protected virtual void OnDoDestroy()
    {
    }

    protected virtual void OnUiEvent(UIEventBase e)
    {
    }

    public void SetGameSession(GameSession gameSession)
    {
        GameSession = gameSession;
    }

    // Binds each child button to the [UIAction] method that bears its name.
    protected void SetupScreen()
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var button in GetComponentsInChildren<Button>(true))
        {
            var method = GetType().GetMethod(button.name, flags, null, System.Type.EmptyTypes, null);
            if (method == null || method.GetCustomAttribute<UIActionAttribute>() == null)
                continue;

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => method.Invoke(this, null));
        }
    }

    /// Places the screen's canvas in the middle of the UI camera's depth, as the UI manager does on creation.
    public void UpdateCamera()
    {
        if (!UICameraRender || Canvas == null)
            return;
        var camera = UI.Components.UICamera.Instance.Camera;
        Canvas.planeDistance = (camera.farClipPlane - camera.nearClipPlane) / 2;
    }

    public void SetPhysicalClosable(bool state)
    {
        _physicalClosable = state;
    }

    public void ResetPhysicalClosable()
    {
        _physicalClosable = null;
    }

    public void SetInteractable(bool state)
    {
        if (_canvasGroup != null)
            _canvasGroup.interactable = state;
    }

    /// Returns true when the screen took the dark veil over from a screen below it.
    public virtual bool Show()
    {
        gameObject.SetActive(true);
        if (State == UIBaseState.Hidden)
            State = UIBaseState.Visible;

        return UiManager.AddToVisibleUI(this);
    }

    public virtual void Hide()
    {
        State = UIBaseState.Hidden;
        UiManager.RemoveFromVisibleUI(this);
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return State != UIBaseState.Hidden && gameObject.activeSelf;
    }

    public virtual bool IsAlwaysVisible()
    {
        return IsAlwaysVibisleFlag || this is IAlwaysVisibleUI;
    }

    public virtual void Clear()
    {
        Hide();
    }

    public virtual void Destroy()
    {
        UiManager.RemoveFromVisibleUI(this);
        UiManager.RemoveFromUIPool(this);
        Object.Destroy(gameObject);
    }

    /// While set, only the child elements the filter lets through take clicks (tutorials point the player this way).
    private System.Func<GameObject, bool> _clickFilter;

    public void SetClickFilter(System.Func<GameObject, bool> filter)
    {
        _clickFilter = filter;
    }

    /// Lets clicks through only on these objects and their children.
    public void SetClickFilter(params GameObject[] allowed)
    {
        _clickFilter = element => System.Array.Exists(allowed, a => a != null && IsSelfOrChild(element.transform, a.transform));
    }

    private static bool IsSelfOrChild(Transform element, Transform parent)
    {
        for (var t = element; t != null; t = t.parent)
        {
            if (t == parent)
                return true;
        }
        return false;
    }

    public void ResetClickFilter()
    {
        _clickFilter = null;
    }

    public virtual bool CanClickOnChildElement(GameObject element)
    {
        return _clickFilter == null || _clickFilter(element);
    }

    public virtual void OnClickedOnChildElement(GameObject element)
    {
    }

    public virtual void OnClickedNotOnChildElement()
    {
    }

    /// <summary>A coroutine that calls the action once the given seconds have passed.</summary>
    protected static System.Collections.IEnumerator Timeout(float seconds, System.Action action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }
}
