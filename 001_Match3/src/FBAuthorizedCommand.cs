/// <summary>
/// Stores the given Facebook id in player progress and raises a UI event announcing the id change;
/// it declares no preconditions.
/// </summary>
public class FBAuthorizedCommand : CommandBase
{
    private readonly string _facebookId;

    public FBAuthorizedCommand(string facebookId)
    {
        _facebookId = facebookId;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.facebookID = _facebookId;
        Events.UIEvents.UIEventManager.OnEvent(new FBUserIdChangedEvent());
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()}, id:{_facebookId}";
    }
}
