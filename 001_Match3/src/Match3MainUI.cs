/*
 * Drives the match-3 in-game HUD: level number, moves left, task panel, trick slots and settings
 * panel, with game state read from the M3Core singleton. Initialize sets up a detached effects
 * camera, a moves highlight effect parented to it, and a temporary canvas whose scale CanvasScale
 * later compares against this one. FixedUpdate recalculates the safe area on its first step and
 * caches screen positions of the moves counter and bomb icon on a later one. UI events refresh
 * counts and particles, and clicks outside the settings panel close it.
 */
using Weldavo.Core.Extensions;
using Events.UIEvents;
using Events.UIEvents.Match3;
using TMPro;
using UI;
using UI.Match3Main.SettingsPanel;
using UI.SafeArea;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class Match3MainUI : UiBase, IAlwaysVisibleUI
{
    [SerializeField] private TextMeshProUGUI _levelIndex;
    [SerializeField] private TextMeshProUGUI _movesCount;
    [SerializeField] private TextMeshProUGUI _lastMovesCount;

    [SerializeField] private GameObject _lastMovesParticles;

    [SerializeField] private Match3.ReusableFxBase _movesHighlightEffect;
    [SerializeField] private Match3TasksPanel _tasksPanel;
    [SerializeField] public Match3TrickPanel TrickPanelHorizontal;
    [SerializeField] private UI.Components.Module.UIModuleInjector ModuleInjector;

    [SerializeField] public SettingsPanel _settingsPanel;

    [SerializeField] public Camera camera;
    [SerializeField] public Camera effectsCamera;

    [SerializeField] private GameObject go_Level_Normal;
    [SerializeField] private GameObject go_Level_Bonus;

    [SerializeField] private RectTransform topLeftBg;

    /// <summary>
    /// Exists only between InitTempCanvas and the first CanvasScale read; it is null afterwards.
    /// </summary>
    private Canvas tempCanvas;
    private float canvasScale;

    /// <summary>
    /// Ratio of this canvas's scale factor to the height-matched temporary canvas's, computed on
    /// first read and then cached; for example 1.5 / 1.2 gives 1.25. Read before Initialize has
    /// run, it returns 0.
    /// </summary>
    public float CanvasScale
    {
        get
        {
            if (tempCanvas != null)
            {
                canvasScale = GetComponent<Canvas>().scaleFactor / tempCanvas.scaleFactor;
                Destroy(tempCanvas.gameObject);
                tempCanvas = null;
            }

            return canvasScale;
        }
    }

    public void Initialize()
    {
        // Must run before InitMovesHighlightEffect, which parents the effect under this camera.
        InitEffectsCamera();

        InitMovesHighlightEffect();

        InitTempCanvas();

        UpdateMovesCount();
        _tasksPanel.Initialize();

        TrickPanelHorizontal.Initialize(GameSession);
        _settingsPanel.Initialize(GameSession);

        UpdateLevel();

        // While the tutorial locks the spoon, its slot is hidden and the top-left background
        // collapses to zero size at its anchor.
        if (Match3.M3Core.Instance.TutorialManager.IsSpoonLocked())
        {
            TrickPanelHorizontal.GetSpoonSlot().SetActive(false);
            topLeftBg.sizeDelta = Vector2.zero;
            topLeftBg.anchoredPosition = Vector2.zero;
        }

        if (Match3.M3Core.Instance.TutorialManager.IsAccumulatedBombLocked())
        {
            TrickPanelHorizontal.GetAccumulatedBombSlot().SetActive(false);
        }

        // AirBalloon contexts show the bonus level header instead of the normal one.
        bool isInBonusLevel = Match3.M3Core.Instance.Match3Context.Type == Match3.Match3ContextType.AirBalloon;
        go_Level_Normal.SetActive(!isInBonusLevel);
        go_Level_Bonus.SetActive(isInBonusLevel);
    }

    private Vector2 movesPos;
    private Vector2 accumPos;

    private bool slotsPositionsInited = false;

    private void InitPositions()
    {
        movesPos = _movesCount.transform.position;
        accumPos = TrickPanelHorizontal.GetAccumulatedBombIconPos();
        slotsPositionsInited = true;
    }

    bool safeRectInited = false;

    /// <summary>
    /// Works in two steps: the first fixed step recalculates the safe area and a later one records
    /// slot positions, so the cached positions come from the adjusted layout.
    /// </summary>
    private void FixedUpdate()
    {
        if (!safeRectInited)
        {
            GetComponent<SafeAreaModule>().Recalculate();
            safeRectInited = true;
        }
        else
        {
            if (!slotsPositionsInited)
            {
                InitPositions();
            }
        }
    }
    
    private void UpdateLevel()
    {
        _levelIndex.text = (Match3.M3Core.Instance.Match3Context.LevelIndInProgress + 1).ToString();
    }

    /// <summary>
    /// Both texts get the same value, so switching display mode never shows a stale number; with
    /// LAST_MOVES_BORDER at 3, moves of 3, 2, 1 or 0 show the last-moves display and 4 shows the
    /// normal counter.
    /// </summary>
    public void UpdateMovesCount()
    {
        int movesLeft = Match3.M3Core.Instance.TurnsManager.Turns;
        string movesLeftStr = movesLeft.ToString();
        _movesCount.text = movesLeftStr;
        _lastMovesCount.text = movesLeftStr;

        SetLastMovesStatus(movesLeft <= LAST_MOVES_BORDER);
    }

    private void SetLastMovesStatus(bool lastActive)
    {
        _movesCount.gameObject.SetActive(!lastActive);
        // The last-moves text's parent is toggled, so its frame hides and shows with it.
        _lastMovesCount.transform.parent.gameObject.SetActive(lastActive);
    }

    private void SetLastMovesParticleStatus(bool particleActive)
    {
        _lastMovesParticles.SetActive(particleActive);
    }

    public void UpdateTaskProgress(Match3.LevelTaskProgressBase task, bool playAnim)
    {
        _tasksPanel.UpdateTaskProgress(task, playAnim);
    }

    public void UpdateAllTasksProgress()
    {
        _tasksPanel.UpdateAllTasksProgress();
    }

    public Vector2 GetTaskIconPosition(Match3.LevelTaskProgressBase task)
    {
        return _tasksPanel.GetTaskIconPosition(task);
    }

    public Vector2 GetMovesPosition()
    {
        return movesPos;
    }

    public Vector2 GetAccumulatedBombIconPosition()
    {
        return accumPos;
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        switch (e)
        {
            case ItemCountChangedEvent _:
                TrickPanelHorizontal.UpdateItemsCount(GameSession);
                break;
            case TurnCountChangedEvent _:
                UpdateMovesCount();
                break;
            // This lasts only until the next UpdateMovesCount, which reapplies the border check.
            case DisableLastMovesAnimation _:
                SetLastMovesStatus(false);
                break;
            case ChangeLastMovesParticleStatus particleStatus:
                SetLastMovesParticleStatus(particleStatus.particlesActive);
                break;
        }
    }

    public void AddAccumulatedBombProgress(float progress)
    {
        TrickPanelHorizontal.AddAccumulatedBombProgress(progress);
    }

    public void ResetAccumulatedBombProgress()
    {
        TrickPanelHorizontal.ResetAccumulatedBombProgress();
    }

    public GameObject GetTasksPanel()
    {
        return _tasksPanel.gameObject;
    }

    private static int LAST_MOVES_BORDER = 3;
    public override void OnClickedNotOnChildElement()
    {
        base.OnClickedNotOnChildElement();
        if (_settingsPanel.IsOpened)
        {
            _settingsPanel.SetPanelState(false);
        }
    }
    
    public override void OnClickedOnChildElement(GameObject element)
    {
        base.OnClickedOnChildElement(element);
        if (element == null)
        {
            return;
        }

        // A click on anything not under the settings panel's transform closes an open panel; a
        // null element leaves it as it is.
        if (!element.transform.HasParent(_settingsPanel.transform))
        {
            if (_settingsPanel.IsOpened)
            {
                _settingsPanel.SetPanelState(false);
            }
        }
    }

    public void PlayAccumulatedBombDoubleGlow()
    {
        TrickPanelHorizontal.PlayAccumulatedBombDoubleGlow();
    }

    public void PlayAccumulatedBombGlow()
    {
        TrickPanelHorizontal.PlayAccumulatedBombGlow();
    }

    public void TutorialRestoreAccumulatedBombAnim()
    {
        TrickPanelHorizontal.TutorialRestoreAccumulatedBombAnim();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InitEffectsCamera();
    }

    private void InitEffectsCamera()
    {
        // Detached from this UI, placed at 10000 on each axis and kept across scene loads, which
        // is why OnDoDestroy destroys it explicitly; OnEnable calls this again and OnDisable hides
        // it.
        effectsCamera.transform.parent = null;
        effectsCamera.transform.localScale = Vector3.one;
        effectsCamera.transform.localPosition = Vector3.one * 10000;
        effectsCamera.gameObject.SetActive(true);
        DontDestroyOnLoad(effectsCamera.gameObject);
    }

    private void InitMovesHighlightEffect()
    {
        GameObject newVictoryEffectInstance =
            Match3.M3Core.Instance.ResourceManager.GetInstanceFromCache(
                "Prefabs/UI/Match3MainElements/PREF_FX_HighlightTask");
        _movesHighlightEffect = newVictoryEffectInstance.GetComponent<Match3.ReusableFxBase>();
        _movesHighlightEffect.transform.parent = effectsCamera.transform;
        _movesHighlightEffect.gameObject.SetActive(false);

        HandleMovesHighlightPos();
    }

    private void HandleMovesHighlightPos()
    {
        // Maps the moves counter from UI space to effects-camera space: world to screen through
        // the UI camera, depth fixed at 10 units in front of the effects camera, then back to
        // world. Before FixedUpdate caches movesPos, this starts from the zero vector, and
        // HighlightMoves recomputes it before each play.
        Vector3 victoryEffectPos = GetMovesPosition();
        Vector3 victoryEffectPosOnScreenUsingUICamera = RectTransformUtility.WorldToScreenPoint(camera, victoryEffectPos);
        victoryEffectPosOnScreenUsingUICamera.z = 10f;
        Vector3 posInEffectCamera = effectsCamera.ScreenToWorldPoint(victoryEffectPosOnScreenUsingUICamera);
        _movesHighlightEffect.transform.position = posInEffectCamera;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (effectsCamera != null)
        {
            effectsCamera.gameObject.SetActive(false);
        }
    }

    protected override void OnDoDestroy()
    {
        base.OnDoDestroy();
        if (effectsCamera != null)
            Destroy(effectsCamera.gameObject);
    }

    public void HighlightMoves()
    {
        HandleMovesHighlightPos();
        // Scale follows CanvasScale, so the first highlight also destroys the temporary canvas.
        _movesHighlightEffect.transform.localScale = Vector3.one * Match3.M3Core.Instance._mainUi.CanvasScale;
        _movesHighlightEffect.gameObject.SetActive(true);
        _movesHighlightEffect.Play();
    }

    private void InitTempCanvas()
    {
        var scaler = GetComponent<CanvasScaler>();
        var box = new GameObject("TEMPCanvas");
        tempCanvas = box.AddComponent<Canvas>();
        tempCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var sc = box.AddComponent<CanvasScaler>();
        // Copies the reference settings of this canvas but matches height only, giving the
        // baseline for CanvasScale's ratio.
        sc.matchWidthOrHeight = 1;
        sc.referencePixelsPerUnit = scaler.referencePixelsPerUnit;
        sc.referenceResolution = scaler.referenceResolution;
        sc.screenMatchMode = scaler.screenMatchMode;
        sc.uiScaleMode = scaler.uiScaleMode;
    }

    public void SetSpoonHighlightState(bool isActive)
    {
        TrickPanelHorizontal.SetSpoonHighlightState(isActive);
        // Last-moves particles are turned off while the spoon is highlighted and back on when the
        // highlight ends.
        SetLastMovesParticleStatus(!isActive);
    }

    public void Inject(UI.Components.Module.ModuleInjection injection, System.Action<UI.Components.Module.UIModule> callback = null)
    {
        ModuleInjector.Inject(GameSession, injection, callback);
    }

    public void Reject(UI.Components.Module.ModuleInjection injection)
    {
        ModuleInjector.Reject(injection, null);
    }
}
