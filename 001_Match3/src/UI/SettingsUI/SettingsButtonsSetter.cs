using System;
using UI.Common.Buttons;

namespace UI.SettingsUI
{
    /// <summary>
    /// The settings' sound and music buttons: each shows the player's setting and a click switches it (saved by the
    /// SetSoundOn/SetMusicOn commands, applied to the sound controller) after the click sound.
    /// </summary>
    public class SettingsButtonsSetter
    {
        private readonly ToggleButton _soundButton;
        private readonly ToggleButton _musicButton;
        private readonly Action _playButtonSound;

        public SettingsButtonsSetter(ToggleButton soundButton, ToggleButton musicButton, Action playButtonSound)
        {
            _soundButton = soundButton;
            _musicButton = musicButton;
            _playButtonSound = playButtonSound;
        }

        public void Initialize(GameSession gameSession)
        {
            var settings = gameSession.PlayerProgress.SettingsState;
            _soundButton.SetState(settings.Sound);
            _musicButton.SetState(settings.Music);

            _soundButton.Button.onClick.RemoveAllListeners();
            _soundButton.Button.onClick.AddListener(() =>
            {
                _playButtonSound?.Invoke();
                var value = !settings.Sound;
                gameSession.CommandProcessor.Execute(new SetSoundOn(value));
                gameSession.SoundController.SwitchSounds(value);
                _soundButton.SetState(value);
            });

            _musicButton.Button.onClick.RemoveAllListeners();
            _musicButton.Button.onClick.AddListener(() =>
            {
                _playButtonSound?.Invoke();
                var value = !settings.Music;
                gameSession.CommandProcessor.Execute(new SetMusicOn(value));
                gameSession.SoundController.SwitchMusic(value);
                _musicButton.SetState(value);
            });
        }
    }
}
