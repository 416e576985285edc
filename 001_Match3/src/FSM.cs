/*
 * Holds the current game state and forwards frame, GUI, audio, cheat and pause callbacks to it.
 * SetState exits the old state and resets event-system blockers, then enters the new state and
 * runs one Update on it immediately.
 */
using System;

public class FSM
{
    public GameStateBase State { get; private set; }
    private DateTime stateEnterTime;

    public void SetState(GameStateBase state)
    {
        // A null state is ignored and the current state stays active.
        if (state == null)
        {
            return;
        }

        if (State != null)
        {
            State.Exit();
            EventSystemController.ResetBlockers();
        }

        stateEnterTime = DateTime.UtcNow;
        State = state;
        State.Enter();
        State.Update();
    }

    public void Update()
    {
        State?.Update();
    }

    public void FixedUpdate()
    {
        State?.FixedUpdate();
    }

    public void OnGui()
    {
        State?.OnGui();
    }

    public void PlayMusic()
    {
        State?.PlayMusic();
    }

    public void PlaySounds()
    {
        State?.PlaySounds();
    }

    public void ToggleCheats(bool isEnabled)
    {
        State?.ToggleCheats(isEnabled);
    }

    public void OnApplicationPaused(bool pauseState)
    {
        State?.OnApplicationPaused(pauseState);
    }
}
