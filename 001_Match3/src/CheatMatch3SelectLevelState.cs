/*
 * Cheat state that creates and initializes the Match3 level selection UI on entry, destroys it on
 * exit, does nothing per frame and passes UI events to the base handling.
 */
using Events.UIEvents;

public class CheatMatch3SelectLevelState : GameStateBase
{
    private Match3CheatSelectLevel _cheatUi;

    public CheatMatch3SelectLevelState(GameSession gameSession)
      : base(gameSession)
    {
    }

    public override void OnEnter()
    {
      this._cheatUi = UiManager.GetOrCreateUi<Match3CheatSelectLevel>(this.GameSession);
      this._cheatUi.Initialize();
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit() => this._cheatUi.Destroy();

    protected override void OnUiEvent(UIEventBase e) => this.BaseOnUiEvent(e);
}
