/*
 * Handles the user id change event. It can show the level loading screen, then subscribes to the
 * progress synchronizer's finish notice and marks progress as changed. When the sync finishes, it
 * calls the finished callback with the stored session and unsubscribes.
 */
using System;
using Events.UIEvents;
using UI;
using UI.LevelLoadingUI;

public class FBUserIdChangedHandler : 
  EventHandlers.EventHandler<FBUserIdChangedEvent>
{
  private readonly Action<GameSession> _finished;
  private readonly bool _showLoading;
  private GameSession gs;

  public FBUserIdChangedHandler(Action<GameSession> finished, bool showLoading)
  {
    _finished = finished;
    _showLoading = showLoading;
  }

  public override void Handle(GameSession gameSession, FBUserIdChangedEvent e)
  {
    if (_showLoading)
      ScreenUIBase.InitializeAndShow<LevelLoadingUI>(gameSession);
    this.gs = gameSession;
    PlayerProgressSynchronizer.AddSyncFinishedListener(new Action(this.SyncFinishedCallback));
    PlayerProgress.StateChanged();
  }

  private void SyncFinishedCallback() => this.LoadGame(this.gs);

  private void LoadGame(GameSession gameSession)
  {
    Action<GameSession> finished = this._finished;
    if (finished != null)
      finished(gameSession);
    // A new delegate over the same instance method compares equal, so this removes the one added
    // in Handle.
    PlayerProgressSynchronizer.RemoveSyncFinishedListener(new Action(this.SyncFinishedCallback));
  }
}
