/*
 * Game state that loads a scene asynchronously behind a loading window, then hands control to the
 * next state. OnEnter starts the load with activation held back and calls OnPreEnter on the next
 * state. OnUpdate drives a progress bar and releases scene activation once Unity reports 0.9. It
 * waits until the next state is ready, at least 15 updates have passed and the load is done.
 * PostLoader then shows the GDPR prompt, waits for acceptance, switches the FSM to the next state
 * and raises the bar to 1.
 */
using System;
using System.Collections;
using Weldavo.Core.Utils.Custom;
using DG.Tweening;
using Events.UIEvents;
using UI.GameLoadingUI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoaderState : GameStateBase
{
    private AsyncOperation _async;
    private readonly string _sceneName;
    private readonly string _previosScene;
    private readonly GameStateBase _stateAfterLoad;
    private GameLoadingUI _window;
    /// <summary>
    /// Speed of the simulated progress, applied as _time * 3. It reaches the 0.85 cap after about
    /// 0.28 seconds.
    /// </summary>
    private float _loadCoeff = 3;
    private float _time;
    private bool _updateBlocked;
    /// <summary>
    /// Minimum number of OnUpdate calls before the bar may show the real load progress or the state
    /// may finish.
    /// </summary>
    private int _framesToSkip = 15;

    public GameLoaderState(GameSession gameSession, GameStateBase stateAfterLoad, string sceneName)
        : base(gameSession)
    {
        _sceneName = sceneName;
        _stateAfterLoad = stateAfterLoad;
        _previosScene = SceneManager.GetActiveScene().name;
    }

    public override void OnEnter()
    {
        _window = UiManager.GetOrCreateUi<GameLoadingUI>(GameSession);
        _window.StopAutoFill();
        // If the Facebook callback reports success, the loading window is destroyed.
        _window.SetOnFacebook(success => { if (success) _window.Destroy(); });

        Application.backgroundLoadingPriority = ThreadPriority.Low;

        // Activation is held back, so Unity's progress stops at 0.9 until allowSceneActivation is
        // set in OnUpdate.
        _async = SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Single);
        _async.allowSceneActivation = false;
        _stateAfterLoad.OnPreEnter();

        PlayMusic();
    }

    public override void OnUpdate()
    {
        // Set once PostLoader has been started, so it is never started a second time.
        if (_updateBlocked) return;

        // Shows simulated time-based progress until the real load reaches 0.9 and the skip frames
        // have run out, then shows the real value. The final clamp keeps the bar between 0.3 and
        // 0.97. For example, at _time 0.05 the simulated value is 0.15, which is shown as 0.3.
        float progress = _async.progress >= 0.9f && _framesToSkip <= 0
            ? _async.progress
            : Mathf.Clamp(_time * _loadCoeff, 0, 0.85f);

        progress = Mathf.Clamp(progress, 0.3f, 0.97f);

        _window.ProgressBarView.SetState(progress);

        _time += Time.deltaTime;
        if (_async.progress >= 0.9f)
            _async.allowSceneActivation = true;

        _framesToSkip--;

        // All three conditions must hold: the next state is ready, the skip count is spent and the
        // scene is done. isDone only becomes true after activation has been allowed above.
        if (!_stateAfterLoad.IsReady()) return;
        if (_framesToSkip > 0) return;
        if (!_async.isDone) return;

        _updateBlocked = true;
        Observable.FromCoroutine(PostLoader)
            .Subscribe(unit => _window.ShowWelcomeState());
    }

    /// <summary>
    /// Raises the bar in small steps with a frame between each. It blocks on the GDPR acceptance
    /// loop before the state switch, so the next state never starts until acceptance is recorded.
    /// </summary>
    private IEnumerator PostLoader()
    {
        _window.ProgressBarView.SetState(0.98f);

        yield return new WaitForEndOfFrame();

        Managers.GDPR.GdprManager.TryShow(GameSession);
        _window.ProgressBarView.SetState(0.99f);

        yield return new WaitForEndOfFrame();

        while (!Managers.GDPR.GdprManager.IsAccepted(GameSession.PlayerProgress))
        {
            yield return new WaitForEndOfFrame();
        }

        GameSession.FSM.SetState(_stateAfterLoad);

        yield return new WaitForEndOfFrame();
        _window.ProgressBarView.SetState(1.0f);

        yield return new WaitForEndOfFrame();
    }

    public override void OnExit()
    {
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);
    }

    public override void PlayMusic()
    {
        GameSession.SoundController.PlayMusic(AudioClipName.town, true);
    }
}
