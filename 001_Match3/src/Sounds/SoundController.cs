/*
 * Plays sound effects keyed by sender and clip name, and music tracks keyed by name. Clips are
 * loaded through AudioClipsProvider callbacks. Sound effects run on pooled SoundObjectSnd objects
 * that return to the pool through RemoveSound; music gets a new SoundObjectMus per track name. The
 * constructor hooks LateUpdate to reset a per-frame list that limits each clip name to one play
 * request per frame. It also starts a coroutine that fills the pool and preloads every
 * AudioClipName clip. Playback is gated by the sound and music flags, which LoadValues takes from
 * player settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UniRx;
using UnityEngine;

namespace Sounds
{
    public class SoundController
    {
        /// <summary>
        /// Per sender, each clip name maps to one active SoundObjectSnd; while that entry exists, a
        /// new request from the same sender for the same name does nothing.
        /// </summary>
        private Dictionary<object, Dictionary<string, SoundObjectSnd>> mCurSounds = new Dictionary<object, Dictionary<string, SoundObjectSnd>>();
        /// <summary>
        /// One music object per track name; RemoveMusic only drops the entry, and music objects are
        /// never returned to a pool.
        /// </summary>
        private Dictionary<string, SoundObjectMus> mCurMusic = new Dictionary<string, SoundObjectMus>();

        private static SoundController _instance;

        public static SoundController Instance
        {
            // Created lazily with useLateUpdate true on first access; because the constructor is
            // public, other instances can still be built directly.
            get { return _instance ?? (_instance = new SoundController(true)); }
        }

        public const float DEFAULT_MUSIC_VOLUME = 1f;
        public const float DEFAULT_SOUND_VOLUME = 1f;

        /// <summary>
        /// Scales the stored MusicVolume in SetMusicVolume and LoadValues; e.g.
        /// SetMusicVolume(0.5f) stores 0.4.
        /// </summary>
        private const float MUSIC_VOLUME_MULTIPLIER = 0.8f;
        private AudioClipsProvider mClipProvider;
        /// <summary>
        /// OnApplicationPaused sets this to false while the application is paused and back to true
        /// on resume.
        /// </summary>
        public bool CanPlaySoundsOverride { get; set; } = true;

        private bool _canPlaySounds;

        public bool CanPlaySounds
        {
            // ForceCanPlaySound wins outright; otherwise both flags must be true. E.g. with the
            // base flag true, the override false and Force false, the result is false.
            get { return (_canPlaySounds && CanPlaySoundsOverride) || ForceCanPlaySound; }
            // Writes only the base flag, so reading the property back can still give a different
            // value because of the override and Force flags.
            private set { _canPlaySounds = value; }
        }

        public bool ForceCanPlaySound;

        public const float DEFAULT_FADE_TIME = 0.5f;
        public bool CanPlayMusic { get; private set; }

        private GameObject _listener;

        public GameObject Listener
        {
            get
            {
                // Unity's null check also treats a destroyed listener as null, so a destroyed one
                // is recreated on the next read.
                if (_listener == null)
                {
                    _listener = new GameObject("AudioListener");
                    _listener.AddComponent<AudioListener>();
                }

                return _listener;
            }
        }

        public float SoundVolume { get; private set; }

        public float MusicVolume { get; private set; }

        /// <summary>
        /// Clip names requested during the current frame, across all senders; LateUpdate clears the
        /// list.
        /// </summary>
        List<string> audioClipsCalledThisFrame = new List<string>();

        /// <summary>
        /// Pool of idle sound objects: CreateSoundObject takes from the front and RemoveSound
        /// appends to the end.
        /// </summary>
        List<SoundObjectSnd> freeSoundObjects = new List<SoundObjectSnd>();

        /// <summary>
        /// With useLateUpdate false, nothing here clears the per-frame list, so a clip name stays
        /// blocked unless LateUpdate is called by other means.
        /// </summary>
        public SoundController(bool useLateUpdate)
        {
            mClipProvider = new AudioClipsProvider();

            if (useLateUpdate)
            {
                Observable.EveryLateUpdate().Subscribe(LateUpdate);
            }

            // Initialize runs as a UniRx micro coroutine on the main thread dispatcher, spreading
            // its work over many frames.
            MainThreadDispatcher.StartUpdateMicroCoroutine(Initialize());
        }

        IEnumerator Initialize()
        {
            // Waits one frame before any sound GameObject is created.
            yield return null;

            // Ten objects are built one per frame into a separate list; this list replaces
            // freeSoundObjects only after all ten exist.
            var tmpList = new List<SoundObjectSnd>();

            const int preloadedSoundObjectCount = 10;

            for (int i = 0; i < preloadedSoundObjectCount; i++)
            {
                tmpList.Add(CreateSoundObject());
                yield return null;
            }

            freeSoundObjects = tmpList;

            // Every AudioClipName value is requested, one per frame, and LoadAudioData is called
            // on each clip found, so its data is loaded before it is first played.
            var clipNames = Enum.GetValues(typeof(AudioClipName))
                .Cast<AudioClipName>()
                .Select(a => a.ToString())
                .ToList();

            foreach (var clipName in clipNames)
            {
                mClipProvider.GetAudioClip(clipName, (clip) =>
                {
                    if (clip != null)
                    {
                        clip.LoadAudioData();
                    }
                });

                yield return null;
            }
        }

        /// <summary>
        /// Removes the object's sender/key entry, or logs an error if it is absent; either way the
        /// object goes back to the pool and is reset.
        /// </summary>
        public void RemoveSound(SoundObjectSnd soundObject)
        {
            if (mCurSounds.ContainsKey(soundObject.sender) &&
                mCurSounds[soundObject.sender].ContainsKey(soundObject.key))
            {
                mCurSounds[soundObject.sender].Remove(soundObject.key);
            }
            else
            {
                Debug.LogError("Sound Controller->RemoveSound: Sound " + soundObject.key +
                               " is not presented in dictionary");
            }

            freeSoundObjects.Add(soundObject);

            soundObject.Reset();
        }

        public void RemoveMusic(SoundObjectMus musicObject)
        {
            mCurMusic.Remove(musicObject.key);
        }

        public void PlaySound(AudioClipName audioClipName, float volumeFactor = 1f, float pitchFactor = 1f)
        {
            PlaySound(audioClipName.ToString(), volumeFactor, pitchFactor);
        }

        /// <summary>
        /// A fresh object acts as the sender on each call, so an existing entry never blocks the
        /// request; only the per-frame check can drop it. Unlike the sender overload, this one does
        /// not check for a null or empty name.
        /// </summary>
        public void PlaySound(string soundName, float volumeFactor = 1f, float pitchFactor = 1f)
        {
            fPlaySound(new object(), soundName, false, volumeFactor, pitchFactor);
        }

        public void PlaySound(object sender, AudioClipName audioClipName, bool loopPlay = false, float volumeFactor = 1f)
        {
            PlaySound(sender, audioClipName.ToString(), loopPlay, volumeFactor);
        }

        public void PlaySound(object sender, string soundName, bool loopPlay = false, float volumeFactor = 1f, float pitchFactor = 1f)
        {
            if (string.IsNullOrEmpty(soundName))
                return;
            fPlaySound(sender, soundName, loopPlay, volumeFactor, pitchFactor);
        }

        /// <summary>
        /// Steps: drop the request if this name was already requested this frame; otherwise, when
        /// sounds may play, record the name and create the sender's dictionary if needed. A sound
        /// object is started only if the sender has no active entry for this name.
        /// </summary>
        private void fPlaySound(object sender, string soundName, bool loopPlay, float volumeFactor, float pitchFactor)
        {
            if (audioClipsCalledThisFrame.Contains(soundName))
            {
                return;
            }

            if (CanPlaySounds)
            {
                // The name is recorded before the clip loads, so even a request whose clip turns
                // out missing blocks other requests for that name until LateUpdate.
                audioClipsCalledThisFrame.Add(soundName);

                if (!mCurSounds.ContainsKey(sender))
                {
                    mCurSounds.Add(sender, new Dictionary<string, SoundObjectSnd>());
                }

                if (!mCurSounds[sender].ContainsKey(soundName))
                {
                    // The entry is added only inside the callback, after a clip arrives; a missing
                    // clip is logged and leaves nothing behind in the sender's dictionary.
                    mClipProvider.GetAudioClip(soundName, (clip) =>
                    {
                        if (clip == null)
                        {
                            Debug.Log("!SC! Cant provide clip " + soundName);
                            return;
                        }

                        mCurSounds[sender].Add(soundName, CreateSoundObject());
                        mCurSounds[sender][soundName].PlaySound(sender, soundName, clip, loopPlay, volumeFactor, pitchFactor);
                    });
                }
            }
        }

        public void PlayMusic(AudioClipName audioClipName, bool throughScenes = true, bool loopPlay = true, bool fading = false)
        {
            PlayMusic(audioClipName.ToString(), throughScenes, loopPlay, fading);
        }

        public void PlayMusic(string musicName, bool throughScenes, bool loopPlay = true, bool fading = false)
        {
            fPlayMusic(musicName, throughScenes, loopPlay, fading);
        }

        /// <summary>
        /// Music requests are ignored, not queued, while music is off.
        /// </summary>
        private void fPlayMusic(string musicName, bool throughScenes, bool loopPlay, bool fading = false)
        {
            if (CanPlayMusic)
            {
                // A track that is already playing is left as is; a track that is fading out is
                // restarted on its existing object.
                if (mCurMusic.ContainsKey(musicName) && !mCurMusic[musicName].IsStopping)
                {
                    return;
                }

                mClipProvider.GetAudioClip(musicName, (clip) =>
                {
                    if (clip == null)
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
                        mCurMusic[musicName].PlaySound(musicName, clip, throughScenes, loopPlay);
                    }
                    else
                    {
                        // Fading playback uses a one-second fade.
                        mCurMusic[musicName].PlaySoundWithFade(musicName, clip, throughScenes, loopPlay, 1f);
                    }
                });
            }
        }

        public void StopSound(object sender, string soundName, bool fading = true)
        {
            _StopSound(sender, soundName, fading);
        }

        public void StopSound(object sender, AudioClipName soundName, bool fading = true)
        {
            StopSound(sender, soundName.ToString(), fading);
        }

        /// <summary>
        /// Not gated by CanPlaySounds; an unknown sender or name is ignored. Fading stops use a
        /// two-second fade.
        /// </summary>
        private void _StopSound(object sender, string soundName, bool fading)
        {
            if (mCurSounds.ContainsKey(sender) && mCurSounds[sender].ContainsKey(soundName))
            {
                if (fading)
                {
                    mCurSounds[sender][soundName].StopSoundWithFade(2f);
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
            // Gated by CanPlayMusic, so while music is switched off this does nothing. Fading
            // stops use a half-second fade.
            if (CanPlayMusic && mCurMusic.ContainsKey(musicName))
            {
                if (fading)
                {
                    mCurMusic[musicName].StopSoundWithFade(0.5f);
                }
                else
                {
                    mCurMusic[musicName].StopSound();
                }
            }
        }

        /// <summary>
        /// Collects every active sound object into a separate list first, so StopSound runs on each
        /// object while nothing is iterating the dictionaries.
        /// </summary>
        private void MuteAllSounds()
        {
            var keyArr = new List<SoundObjectSnd>();

            foreach (var senderClips in mCurSounds.Values)
            {
                keyArr.AddRange(senderClips.Values);
            }

            int cnt = keyArr.Count;
            for (int i = 0; i < cnt; i++)
            {
                keyArr[i].StopSound();
            }
        }

        /// <summary>
        /// Fades out every tracked music object over one second; the entries stay in mCurMusic.
        /// </summary>
        private void MuteAllMusic()
        {
            foreach (var key in mCurMusic.Values)
            {
                key.StopSoundWithFade(1f);
            }
        }

        /// <summary>
        /// Only active sound objects receive the new volume; idle pooled objects are not updated
        /// here.
        /// </summary>
        public void SetSoundVolume(float value)
        {
            SoundVolume = value;

            foreach (var senderVolumes in mCurSounds.Values)
            {
                foreach (var soundObject in senderVolumes.Values)
                {
                    soundObject.UpdateVolume(value);
                }
            }
        }

        /// <summary>
        /// Ignored while sounds cannot play or when the sender/name pair has no active object.
        /// </summary>
        public void SetSoundFactorVolume(object sender, string sound, float value)
        {
            if (!CanPlaySounds) return;

            if (!mCurSounds.TryGetValue(sender, out var senderVolumes))
            {
                return;
            }

            if (senderVolumes.TryGetValue(sound, out var soundObject))
            {
                soundObject.UpdateVolumeFactor(value);
            }
        }

        /// <summary>
        /// The stored MusicVolume is scaled by 0.8, while each active music object receives the
        /// unscaled value.
        /// </summary>
        public void SetMusicVolume(float value)
        {
            MusicVolume = value * MUSIC_VOLUME_MULTIPLIER;

            foreach (var key in mCurMusic.Values)
            {
                key.UpdateVolume(value);
            }
        }

        /// <summary>
        /// Reuses the oldest pooled object when one is free; otherwise it builds a new GameObject
        /// with an AudioSource and a SoundObjectSnd linked to this controller.
        /// </summary>
        SoundObjectSnd CreateSoundObject()
        {
            if (freeSoundObjects.Count != 0)
            {
                var obj = freeSoundObjects[0];
                freeSoundObjects.RemoveAt(0);

                obj.Init();

                return obj;
            }

            var newGo = new GameObject("SoundObject");
            newGo.AddComponent<AudioSource>(); //audio source must be first
            // Outside play mode, HideAndDontSave keeps the object out of the hierarchy view and
            // out of saved scenes.
            newGo.hideFlags = Application.isPlaying ? HideFlags.None : HideFlags.HideAndDontSave;

            var soundObj = newGo.AddComponent<SoundObjectSnd>();
            soundObj.SetSoundController(this);
            soundObj.Init();

            return soundObj;
        }

        /// <summary>
        /// Always creates a new object; music objects are never taken from the sound pool.
        /// </summary>
        SoundObjectMus CreateMusicObject()
        {
            var newGo = new GameObject("MusicObject");
            var asource = newGo.AddComponent<AudioSource>();
            asource.priority = 0; //set priority to highest (for background music)

            var soundObj = newGo.AddComponent<SoundObjectMus>();
            soundObj.SetSoundController(this);
            soundObj.Init();

            return soundObj;
        }

        /// <summary>
        /// Compares against the full CanPlaySounds getter but sets only the base flag. E.g. while
        /// paused (override false) with the base flag true, SwitchSounds(false) sees no change and
        /// leaves the base flag true.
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

        /// <summary>
        /// Turning music off fades all tracks out over one second; turning it back on does not
        /// restart any of them.
        /// </summary>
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
        /// The ticks argument is unused; this only clears the per-frame list so each name can be
        /// requested again in the next frame.
        /// </summary>
        public void LateUpdate(long ticks)
        {
            audioClipsCalledThisFrame.Clear();
        }

        /// <summary>
        /// Only looped sounds are paused or resumed, each with a 2f argument; the isPaused checks
        /// keep an object from being paused or resumed twice.
        /// </summary>
        public void OnApplicationPaused(bool pauseState)
        {
            CanPlaySoundsOverride = !pauseState;

            foreach (var keyValuePair in GetLoopedSounds())
            {
                if (!pauseState)
                {
                    if (keyValuePair.isPaused)
                        keyValuePair.Unpause(2f);
                }
                else
                {
                    if (!keyValuePair.isPaused)
                        keyValuePair.Pause(2f);
                }
            }
        }

        /// <summary>
        /// Lazy iterator over the live dictionaries, so mCurSounds must not change while it is
        /// being enumerated.
        /// </summary>
        IEnumerable<SoundObjectSnd> GetLoopedSounds()
        {
            foreach (var dictionary in mCurSounds)
            {
                foreach (var keyValuePair in dictionary.Value)
                {
                    if (keyValuePair.Value.isLooped)
                    {
                        yield return keyValuePair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flags from settings and resets the volumes to their defaults, with music at 1 ×
        /// 0.8; active objects are not updated.
        /// </summary>
        public void LoadValues(GameSession session)
        {
            CanPlayMusic = session.PlayerProgress.SettingsState.Music;
            CanPlaySounds = session.PlayerProgress.SettingsState.Sound;
            SoundVolume = DEFAULT_SOUND_VOLUME;

            MusicVolume = MUSIC_VOLUME_MULTIPLIER;
        }

        public void TryAddClipToProvider(string key, AudioClip clip)
        {
            mClipProvider.TryAddClip(key, clip);
        }

        /// <summary>
        /// Stops all music with a one-second fade and stops all sounds without a fade.
        /// </summary>
        public void Dispose()
        {
            MuteAllMusic();
            MuteAllSounds();
        }
    }
}
