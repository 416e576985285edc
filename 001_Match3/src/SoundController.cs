/*
 * Central audio player for sound effects and music. Sounds are tracked per sender object and name,
 * using pooled SoundObjectSnd game objects. Music uses one SoundObjectMus per name. A per-frame
 * list stops the same sound name from starting twice in one frame, and LateUpdate clears it. That
 * happens through UniRx when the constructor is given true, and otherwise the caller must call it
 * every frame. Switch methods turn sound and music on or off, and stop what is playing when turned
 * off. LoadValues reads the initial switches from the player settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Контроллер звуков.
/// Может работать в двух режимах:
/// - Из MonoSingleton-а - просто инициализируем gameObject движка
/// - Без движка - необходимо вызывать LateUpdate();
/// </summary>
public class SoundController
{
    public const float DEFAULT_MUSIC_VOLUME = 1f;
    public const float DEFAULT_SOUND_VOLUME = 1f;
    /// <summary>
    /// Music volume is scaled by 0.8, so a slider value of 1 gives 0.8.
    /// </summary>
    private const float MUSIC_VOLUME_MULTIPLIER = 0.8f;

    private AudioClipsProvider mClipProvider = null;

    /// <summary>
    /// Playing or not any SOUNDs
    /// </summary>
    private bool _canPlaySounds = false;

    public bool ForceCanPlaySound;

    public bool CanPlaySounds
    {
        get
        {
            // Sounds play only when both the settings switch and the focus override allow them.
            // ForceCanPlaySound overrides both.
            return (_canPlaySounds && CanPlaySoundsOverride) || ForceCanPlaySound;
        }

        private set
        {
            _canPlaySounds = value;
        }
    }

    public bool CanPlaySoundsOverride
    {
        get
        {
            return _canPlaySoundsOverride;
        }
        set
        {
            _canPlaySoundsOverride = value;
        }
    }

    /// <summary>
    /// Playing or not any MUSICs
    /// </summary>
    public bool CanPlayMusic { get; private set; }

    public const float DEFAULT_FADE_TIME = 0.5f;

    private float mSoundVolume;
    private float mMusicVolume;

    /// <summary>
    /// Key order is sender, then sound name, then the live sound object. The same name can play at
    /// once for different senders, but only once per sender.
    /// </summary>
    private Dictionary<object, Dictionary<string, SoundObjectSnd>> mCurSounds = new Dictionary<object, Dictionary<string, SoundObjectSnd>>();
    private Dictionary<string, SoundObjectMus> mCurMusic = new Dictionary<string, SoundObjectMus>();

    public float SoundVolume { get { return mSoundVolume; } }
    public float MusicVolume { get { return mMusicVolume; } }

    /// <summary>
    /// If false, we JUST BLOCK playing sounds, but doesn't STOP them.
    /// </summary>
    private bool _canPlaySoundsOverride = true;

    /// <summary>
    /// Если звук был вызван в текущем кадре - новый не будет вызываться, чтобы избежать флуда аудиоисточников
    /// </summary>
    private List<string> audioClipsCalledThisFrame = new List<string>();

    /// <summary>
    /// With useLateUpdate true, LateUpdate is subscribed to every Unity late update through UniRx.
    /// </summary>
    public SoundController(bool useLateUpdate)
    {
        mClipProvider = new AudioClipsProvider();

        if (useLateUpdate)
        {
            Observable.EveryLateUpdate().Subscribe(LateUpdate);
        }
    }

    public void DoPrewarm()
    {
        UniRx.MainThreadDispatcher.StartUpdateMicroCoroutine(Prewarm());
    }

    /// <summary>
    /// Spread over frames. It creates ten sound objects one per frame and makes them the free list,
    /// then loads the audio data of every AudioClipName clip one clip per frame. Names with no clip
    /// are skipped.
    /// </summary>
    private IEnumerator Prewarm()
    {
        yield return null;

        List<SoundObjectSnd> tmpList = new List<SoundObjectSnd>();

        for (int i = 0; i < 10; i++)
        {
            tmpList.Add(CreateSoundObject());
            yield return null;
        }

        freeSoundObjects = tmpList;

        List<string> audioClipsNames = ((AudioClipName[])Enum.GetValues(typeof(AudioClipName))).Cast<AudioClipName>()
            .Select(a => a.ToString()).ToList();

        foreach (string audioClipsName in audioClipsNames)
        {
            var audioClip = mClipProvider.GetAudioClip(audioClipsName);
            if (audioClip != null)
            {
                audioClip.LoadAudioData();
            }
            yield return null;
        }
    }

    private List<SoundObjectSnd> freeSoundObjects = new List<SoundObjectSnd>();

    /// <summary>
    /// Takes the object out of the sender map, or logs if it is not there. In both cases the object
    /// is put back on the free list and reset.
    /// </summary>
    public void RemoveSound(SoundObjectSnd soundObject)
    {
        if (mCurSounds.ContainsKey(soundObject.sender) && mCurSounds[soundObject.sender].ContainsKey(soundObject.key))
        {
            mCurSounds[soundObject.sender].Remove(soundObject.key);
        }
        else
        {
            Debug.LogError("Sound Controller->RemoveSound: Sound " + soundObject.key + " is not presented in dictionary");
        }
        freeSoundObjects.Add(soundObject);
        soundObject.Reset();
    }

    public void RemoveMusic(SoundObjectMus musicObject)
    {
        mCurMusic.Remove(musicObject.key);
    }

    #region SOUNDS

    public void PlaySound(AudioClipName audioClipName, float volumeFactor = 1.0f, float pitchFactor = 1.0f)
    {
        PlaySound(audioClipName.ToString(), volumeFactor);
    }

    public void PlaySound(string soundName, float volumeFactor = 1.0f, float pitchFactor = 1.0f)
    {
        // A fresh object is used as the sender, so fire-and-forget sounds never collide with one
        // another in the sender map.
        fPlaySound(new object(), soundName, false, volumeFactor, pitchFactor);
    }

    public void PlaySound(object sender, AudioClipName audioClipName, bool loopPlay = false, float volumeFactor = 1.0f)
    {
        PlaySound(sender, audioClipName.ToString(), loopPlay, volumeFactor);
    }

    public void PlaySound(object sender, string soundName, bool loopPlay = false, float volumeFactor = 1.0f, float pitchFactor = 1.0f)
    {
        if (string.IsNullOrEmpty(soundName))
            return;

        fPlaySound(sender, soundName, loopPlay, volumeFactor, pitchFactor);
    }

    private void fPlaySound(object sender, string soundName, bool loopPlay, float volumeFactor, float pitchFactor)
    {
        // A name already started this frame is ignored. The name is recorded before the clip
        // lookup, so a missing clip also blocks retries until the next frame.
        if (audioClipsCalledThisFrame.Contains(soundName)) return;

        // When sounds are disabled, nothing is recorded and the call is dropped silently.
        if (CanPlaySounds)
        {
            audioClipsCalledThisFrame.Add(soundName);

            if (!mCurSounds.ContainsKey(sender))
            {
                mCurSounds.Add(sender, new Dictionary<string, SoundObjectSnd>());
            }
            // If this sender is already playing the name, the call does nothing. The running sound
            // is not restarted.
            if (!mCurSounds[sender].ContainsKey(soundName))
            {
                AudioClip audioClip = mClipProvider.GetAudioClip(soundName);

                if (audioClip == null)
                {
                    Debug.Log("Cant provide clip " + soundName);
                    return;
                }

                mCurSounds[sender].Add(soundName, CreateSoundObject());
                mCurSounds[sender][soundName].PlaySound(sender, soundName, audioClip, loopPlay, volumeFactor, pitchFactor);
            }
        }
    }

    #endregion

    #region MUSIC

    public void PlayMusic(AudioClipName audioClipName, bool throughScenes = true,
        bool loopPlay = true, bool fading = false)
    {
        PlayMusic(audioClipName.ToString(), throughScenes, loopPlay, fading);
    }

    public void PlayMusic(string musicName, bool throughScenes,
        bool loopPlay = true, bool fading = false)
    {
        fPlayMusic(musicName, throughScenes, loopPlay, fading);
    }

    private void fPlayMusic(string musicName, bool throughScenes, bool loopPlay, bool fading = false)
    {
        if (CanPlayMusic)
        {
            // A track that is already playing is left alone. A track that is fading out is
            // restarted on its existing object.
            if (mCurMusic.ContainsKey(musicName) && !mCurMusic[musicName].IsStopping)
            {
                return;
            }

            AudioClip audioClip = mClipProvider.GetAudioClip(musicName);
            if (audioClip == null)
            {
                Debug.LogError("Cant provide clip " + musicName);
                return;
            }

            if (!mCurMusic.ContainsKey(musicName))
            {
                mCurMusic.Add(musicName, CreateMusicObject());
            }

            if (!fading)
            {
                mCurMusic[musicName].PlaySound(musicName, audioClip, throughScenes, loopPlay);
            }
            else
            {
                // A faded start uses a one-second fade.
                mCurMusic[musicName].PlaySoundWithFade(musicName, audioClip, throughScenes, loopPlay, 1f);
            }
        }
    }

    #endregion

    #region STOP

    public void StopSound(object sender, string soundName, bool fading = true)
    {
        _StopSound(sender, soundName, fading);
    }

    public void StopSound(object sender, AudioClipName soundName, bool fading = true)
    {
        StopSound(sender, soundName.ToString(), fading);
    }

    private void _StopSound(object sender, string soundName, bool fading)
    {
        if (mCurSounds.ContainsKey(sender) && mCurSounds[sender].ContainsKey(soundName))
        {
            if (fading)
            {
                // Sound fades last four times the default, which is 2 seconds, while music fades
                // use the 0.5-second default.
                mCurSounds[sender][soundName].StopSoundWithFade(DEFAULT_FADE_TIME * 4);
            }
            else
            {
                mCurSounds[sender][soundName].StopSound();
            }
        }
    }

    public void StopMusic(string musicName, bool fading = true)
    {
        fStopMusic(musicName, fading);
    }

    public void StopMusic(AudioClipName musicName, bool fading = true)
    {
        StopMusic(musicName.ToString(), fading);
    }

    private void fStopMusic(string musicName, bool fading)
    {
        // Stopping music is ignored while music is switched off. Tracks were already faded out
        // when music was switched off.
        if (CanPlayMusic && mCurMusic.ContainsKey(musicName))
        {
            if (fading)
            {
                mCurMusic[musicName].StopSoundWithFade(DEFAULT_FADE_TIME);
            }
            else
            {
                mCurMusic[musicName].StopSound();
            }
        }
    }

    #endregion

    private void MuteAllSounds()
    {
        // Collects every sound object into a separate list first, so the stop loop does not
        // enumerate the live dictionaries.
        List<SoundObjectSnd> soundObjects = new List<SoundObjectSnd>();
        foreach (Dictionary<string, SoundObjectSnd> senderSounds in mCurSounds.Values)
        {
            soundObjects.AddRange(senderSounds.Values);
        }

        int soundObjectCount = soundObjects.Count;
        for (int index = 0; index < soundObjectCount; index++)
        {
            soundObjects[index].StopSound();
        }
    }

    private void MuteAllMusic()
    {
        // Music is faded out over one second instead of being cut.
        foreach (SoundObjectMus objectMus in mCurMusic.Values)
        {
            objectMus.StopSoundWithFade(1f);
        }
    }

    /// <summary>
    /// The raw value is stored and applied to every live sound object.
    /// </summary>
    public void SetSoundVolume(float value)
    {
        mSoundVolume = value;
        foreach (Dictionary<string, SoundObjectSnd> senderSounds in mCurSounds.Values)
        {
            foreach (SoundObjectSnd soundSnd in senderSounds.Values)
            {
                soundSnd.UpdateVolume(value);
            }
        }
    }

    public void SetMusicVolume(float value)
    {
        mMusicVolume = value * MUSIC_VOLUME_MULTIPLIER;
        foreach (SoundObjectMus soundSnd in mCurMusic.Values)
        {
            soundSnd.UpdateVolume(value);
        }
    }

    /// <summary>
    /// Инициализация объекта звука
    /// </summary>
    private SoundObjectSnd CreateSoundObject()
    {
        // Reuses the oldest pooled object if there is one. Otherwise it builds a new game object
        // with an AudioSource.
        if (freeSoundObjects.Count != 0)
        {
            var soundObject = freeSoundObjects[0];
            freeSoundObjects.RemoveAt(0);
            soundObject.Init();
            return soundObject;
        }

        GameObject go = new GameObject("SoundObject");
        go.AddComponent<AudioSource>();

        // Outside play mode the object is hidden and not saved with the scene.
        go.hideFlags = Application.isPlaying ? HideFlags.None : HideFlags.HideAndDontSave;

        SoundObjectSnd soundSnd = go.AddComponent<SoundObjectSnd>();
        soundSnd.SetSoundController(this);
        soundSnd.Init();

        return soundSnd;
    }

    private SoundObjectMus CreateMusicObject()
    {
        GameObject go = new GameObject("MusicObject");

        AudioSource audioSource = go.AddComponent<AudioSource>();
        // Priority 0 is the highest in Unity, so music sources are the last to be culled.
        audioSource.priority = 0;

        SoundObjectMus soundMus = go.AddComponent<SoundObjectMus>();
        soundMus.SetSoundController(this);
        soundMus.Init();

        return soundMus;
    }

    /// <summary>
    /// Compares the new value with the effective CanPlaySounds, not the raw flag. Turning sounds
    /// off stops all current sounds at once.
    /// </summary>
    public void SwitchSounds(bool value)
    {
        if (CanPlaySounds != value)
        {
            CanPlaySounds = value;

            if (!value)
            {
                MuteAllSounds();
            }
        }
    }

    public void SwitchMusic(bool value)
    {
        if (CanPlayMusic != value)
        {
            CanPlayMusic = value;

            if (!value)
            {
                MuteAllMusic();
            }
        }
    }

    /// <summary>
    /// Empties the per-frame list, so each sound name may start again in the next frame.
    /// </summary>
    public void LateUpdate(long ticks)
    {
        audioClipsCalledThisFrame.Clear();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus blocks new sounds and pauses looped sounds. Regaining focus unpauses them.
        // Non-looped sounds are not paused.
        CanPlaySoundsOverride = focusStatus;

        foreach (var source in GetLoopedSounds())
        {
            if (focusStatus)
            {
                if (source.isPaused)
                    source.Unpause(2);
            }
            else
            {
                if (!source.isPaused)
                    source.Pause(2);
            }
        }
    }

    IEnumerable<SoundObjectSnd> GetLoopedSounds()
    {
        foreach (var sender in mCurSounds)
        {
            foreach (var sound in sender.Value)
            {
                if (sound.Value.isLooped)
                {
                    yield return sound.Value;
                }
            }
        }
    }

    public void LoadValues(GameSession session)
    {
        CanPlayMusic = session.PlayerProgress.SettingsState.Music;
        CanPlaySounds = session.PlayerProgress.SettingsState.Sound;
        mSoundVolume = DEFAULT_SOUND_VOLUME;
        // Starts at full defaults. Music gets the same 0.8 factor that SetMusicVolume applies.
        mMusicVolume = DEFAULT_MUSIC_VOLUME * 0.8f;
    }
}
