/// <summary> Marks the fortune wheel's tutorial as done (or not): once done, the wheel no longer opens it </summary>
internal class SetFortuneWheelTutorialStateCommand : CommandBase
{
    private readonly bool _state;

    public SetFortuneWheelTutorialStateCommand(bool state)
    {
        _state = state;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.FortuneWheelState.TutorialCompleteState = _state;
    }
}
