using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /*
     * Звуки поля match-3 через SoundController игры. Один и тот же звук звучит не более раза за кадр
     * (матч из пяти фишек даёт один звук уничтожения, а не пять); пустое имя - без звука.
     */
    public class GameSounds
    {
        private readonly Sounds.SoundController _soundController;
        private readonly HashSet<string> _playedThisFrame = new HashSet<string>();
        private int _frame = -1;

        public GameSounds(Sounds.SoundController soundController)
        {
            _soundController = soundController;
        }

        public void PlaySound(AudioClipName audioClipName)
        {
            PlaySound(audioClipName.ToString());
        }

        public void PlaySound(string soundName)
        {
            if (string.IsNullOrEmpty(soundName) || _soundController == null)
                return;

            if (_frame != Time.frameCount)
            {
                _frame = Time.frameCount;
                _playedThisFrame.Clear();
            }
            if (_playedThisFrame.Add(soundName))
                _soundController.PlaySound(soundName);
        }

        public void PlayShuffleSound()
        {
            PlaySound(AudioClipName.shuffle);
        }

        // поле успокоилось: следующая серия звучит заново
        public void OnGridStable()
        {
            _playedThisFrame.Clear();
        }
    }
}
