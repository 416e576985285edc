using System;
using Configs;
using Loading;
using UnityEngine;

/// <summary>
/// The object of the first scene ("GameStarter") that starts the game: it creates the session with the client config
/// and the loading parameters (those a restore left behind, if any), sets the FSM to its first state and passes the
/// engine's messages on to them, to the UI manager (which tells at the end of a frame when the count of visible
/// windows changed) and to the sound controller (which plays a sound once a frame).
/// </summary>
public class GameHolder : MonoBehaviour
{
    public static Action<bool> onApplicationPausedActions;

    public ClientConfig Config;

    private GameSession _session;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        if (Config == null)
            Config = Resources.Load<ClientConfig>("ClientConfig");

        var holder = FindObjectOfType<LoadingParametersHolder>();
        var parameters = holder != null ? holder.Parameters : new LoadingParameters();

        _session = new GameSession(Config, parameters);
        _session.FSM.SetState(new InitialState(_session));
    }

    private void Update()
    {
        _session?.FSM.Update();
        UiManager.Update();
    }

    private void LateUpdate()
    {
        UiManager.LateUpdate();
        _session?.SoundController?.LateUpdate(Utils.TimeMachine.Now().Ticks);
    }

    private void FixedUpdate()
    {
        _session?.FSM.FixedUpdate();
    }

    private void OnGUI()
    {
        _session?.FSM.OnGui();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        _session?.OnApplicationPaused(pauseStatus);
        onApplicationPausedActions?.Invoke(pauseStatus);
    }
}
