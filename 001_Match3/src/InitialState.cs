/*
 * First state of the FSM. OnEnter initializes BGS and reports app start, then OnUpdate advances
 * step by step across frames. The first update loads the windows container scene additively and
 * returns. Later updates wait for WindowsContainer.instance, then create the loading and overlay
 * UIs once. When GameLoadingUI allows it, one switch to DataLoadingState with the system language
 * is scheduled for the next frame. OnExit destroys the container and unloads its scene.
 */
using System;
using Analytics.Events;
using Welrafen.MCMU.Utils;
using UI;
using UI.GameLoadingUI;
using UI.Components.Module;
using UniRx;
using UnityEngine;
using Weldavo.Core;
using UnityEngine.SceneManagement;

class InitialState : GameStateBase
{
    IDisposable _subs;
    private bool _loadNextStateCalled;
    private bool windowsContainerLoadStarted;
    private const string windowsContainerSceneName = "GameLoadingWindowsContainer";
    private bool initializeCalled;

    public InitialState(GameSession gs) : base(gs)
    {
    }

    protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
    {
    }

    public override void OnEnter()
    {
        GameSession.InitializeBGS();
        GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("start", ""));
        GameSession.OnApplicationStart();
    }

    public override void OnUpdate()
    {
        if (!windowsContainerLoadStarted)
        {
            ScenesProxy.LoadScene(windowsContainerSceneName, LoadSceneMode.Additive);
            windowsContainerLoadStarted = true;
            return;
        }

        if (WindowsContainer.instance == null)
        {
            return;
        }

        if (!initializeCalled)
        {
            initializeCalled = true;
            var loadingUI = UiManager.GetOrCreateUi<GameLoadingUI>(GameSession);
            loadingUI.ProgressBarView.SetState(0);
            loadingUI.RunAutoFill();
            loadingUI.Initialize();

            UiManager.GetOrCreateUi<OverlayModuleInjectionUI>(GameSession).Initialize();
        }

        // _loadNextStateCalled stops later updates from scheduling the transition again before it
        // runs.
        if (!GameLoadingUI.CanLoadNextState || _loadNextStateCalled) return;
        
        _subs = Observable.NextFrame()
            .Subscribe(unit =>
            {
                GameSession.FSM.SetState(
                    new DataLoadingState(GameSession, LanguageUtils.GetSystemLanguage()));
            });
        _loadNextStateCalled = true;
    }

    public override void OnExit()
    {
        if (WindowsContainer.instance != null)
        {
            UnityEngine.Object.Destroy(WindowsContainer.instance.gameObject);
            ScenesProxy.UnloadScene(windowsContainerSceneName);
        }

        _subs.Dispose();
    }
}
