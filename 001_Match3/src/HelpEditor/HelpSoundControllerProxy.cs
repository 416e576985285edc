/*
 * Singleton component that lets HelpSound play audio in edit mode as well as in play mode. On
 * enable it creates a hidden child object that holds an AudioListener and is not saved. Each play
 * call and each LateUpdate builds a fresh SoundController that forces playback at full volume, and
 * the call then uses that controller.
 */
using Weldavo.Core.Singleton;
using Sounds;
using UnityEngine;

namespace HelpEditor
{
    [ExecuteInEditMode]
    public class HelpSoundControllerProxy : SingleScript<HelpSoundControllerProxy>
    {
        private SoundController _soundController;
        private GameObject _listener;

        /// <summary>
        /// Creates a new controller on every call and overwrites the cached field with it.
        /// </summary>
        private SoundController GetSoundController()
        {
            _soundController = new SoundController(false);
            _soundController.ForceCanPlaySound = true;
            _soundController.SetSoundVolume(1);
            return _soundController;
        }

        void Awake()
        {
            InitInstance(false);
        }

        void OnEnable()
        {
            // The null check stops repeated enables from adding more listener objects.
            if (_listener == null)
            {
                _listener = new GameObject("AudioListener");
                _listener.AddComponent<AudioListener>();
                _listener.transform.SetParent(this.transform);
                _listener.transform.SetParent(this.transform);
                // HideAndDontSave keeps the listener out of the hierarchy view and out of saved
                // scenes.
                _listener.hideFlags = HideFlags.HideAndDontSave;
            }
        }

        public void PlaySound(AudioClipName sound)
        {
            var soundController = GetSoundController();
            soundController.PlaySound(sound);
        }

        public void PlaySound(string sound)
        {
            var soundController = GetSoundController();
            soundController.PlaySound(sound);
        }

        void LateUpdate()
        {
            GetSoundController().LateUpdate(0);
        }
    }
}
