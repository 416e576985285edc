using System;
using System.Collections.Generic;
using LoadableContent.Expeditions;
using UI.NotificationSuggestUI;
using UnityEngine;

// локальные уведомления: при сворачивании игры планируются (восстановление жизней, события экспедиций),
// при возвращении снимаются; один раз игроку предлагается их включить
public class NotificationManager
{
    public enum NotificationType
    {
        LivesRefill,
        Expeditions_LivesRefill,
        Expeditions_EnergyRefill,
        Expeditions_HurryUp
    }

    public class NotificationInfo
    {
        public NotificationType Type;
        public string Title;
        public string Text;
        public long DelayMs;
    }

    private readonly GameSession _gameSession;
    private readonly List<NotificationInfo> _scheduled = new List<NotificationInfo>();

    public IReadOnlyList<NotificationInfo> Scheduled => _scheduled;

    public NotificationManager(GameSession gameSession)
    {
        _gameSession = gameSession;
    }

    public void OnApplicationPause(bool pauseState)
    {
        _scheduled.Clear();
        if (!pauseState || !_gameSession.PlayerProgress.NotificationsState.Enabled)
            return;

        long ticksToFullLives = _gameSession.PlayerProgress.LivesState.GetTicksLeftToFullRecharge();
        if (ticksToFullLives > 0)
        {
            _scheduled.Add(new NotificationInfo
            {
                Type = NotificationType.LivesRefill,
                Title = "notification.lives.title",
                Text = "notification.lives.text",
                DelayMs = (long) TimeSpan.FromTicks(ticksToFullLives).TotalMilliseconds
            });
        }

        foreach (var expedition in _gameSession.ContentManager.GetModels<ExpeditionModel>())
            _scheduled.AddRange(expedition.GetNotificationsToSchedule());

        foreach (var info in _scheduled)
            Debug.Log($"Notification scheduled: {info.Type} in {info.DelayMs} ms");
    }

    // предложение включить уведомления — только один раз
    public void TryShowSuggestWindow(Action onClosed)
    {
        var state = _gameSession.PlayerProgress.NotificationsState;
        if (state.Showed)
        {
            onClosed?.Invoke();
            return;
        }

        var ui = UiManager.GetOrCreateUi<NotificationSuggestUI>(_gameSession);
        ui.Initialize(enabled =>
        {
            state.SetShowed(true);
            state.Enabled = enabled;
            _gameSession.PlayerProgress.SavePlayerProgress();
            onClosed?.Invoke();
        }).ShowWindow();
    }
}
