/*
 * UI event carrying the game state that was exited.
 */
using Events.UIEvents;

public class OnGameStateExit : UIEventBase
{
  public readonly GameStateBase GameState;

  public OnGameStateExit(GameStateBase gameState) => this.GameState = gameState;
}
