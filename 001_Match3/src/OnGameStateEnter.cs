/*
 * UI event carrying the game state that was entered.
 */
using Events.UIEvents;

public class OnGameStateEnter : UIEventBase
{
  public readonly GameStateBase GameState;

  public OnGameStateEnter(GameStateBase gameState) => this.GameState = gameState;
}
