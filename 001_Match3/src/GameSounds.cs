using System.Collections.Generic;
using Sounds;
using UnityEngine;

// звуки партии матч-3: один и тот же звук не повторяется в одном кадре (каскады взрывов),
// пока поле не успокоится
public class GameSounds
{
    private readonly SoundController _soundController;
    private readonly HashSet<string> _playedThisFrame = new HashSet<string>();
    private int _frame = -1;

    public GameSounds(SoundController soundController)
    {
        _soundController = soundController;
    }

    public void PlaySound(AudioClipName clip)
    {
        PlaySound(clip.ToString());
    }

    public void PlaySound(string clip)
    {
        if (_frame != Time.frameCount)
        {
            _frame = Time.frameCount;
            _playedThisFrame.Clear();
        }

        if (_playedThisFrame.Add(clip))
            _soundController.PlaySound(clip);
    }

    public void PlayShuffleSound()
    {
        PlaySound(AudioClipName.shuffle);
    }

    public void OnGridStable()
    {
        _playedThisFrame.Clear();
    }
}
