/*
 * Plays the expedition's looping music and two ambient loops, one for ground and one for water,
 * with file paths built from the template id. Init starts the music and then the ambience.
 * UpdateAmbientSounds runs once at start and again on each Update call; it samples five screen
 * points and splits volume between the two loops by how many of those points land on ground.
 * OnEvent plays one-shot sounds named by PlaySound events, and Dispose stops the three stored
 * paths.
 */
using Expeditions.Map;
using Expeditions.Map.Events;
using LoadableContent.Expeditions;
using Sounds;

namespace Expeditions.Managers
{
    public class SoundsManager : ExpeditionManagerBase
    {
        private const string MUSIC_FILE = "exp_main";
        private const string AMBIENT_FILE = "exp_forest";
        private const string BEACH = "exp_beach";

        private ExpeditionSession _expeditionSession;
        private SoundController _soundController;
        private readonly string _templateId;

        /// <summary>
        /// Kept so UpdateAmbientSounds can set the volume factors and Dispose can stop the same
        /// entries.
        /// </summary>
        private string _waterSound;
        private string _groundSound;
        private string _musicSound;

        public SoundsManager(ExpeditionSession expeditionSession, SoundController soundController, string templateID)
        {
            _expeditionSession = expeditionSession;
            _soundController = soundController;
            _templateId = templateID;
        }

        public void Init()
        {
            PlayMusic();
            PlaySounds();
        }

        public void PlaySounds()
        {
            _groundSound = "Assets/Events/Expedition/" + _templateId + "/Sounds/exp_forest.wav";
            // Both loops start at full volume with this manager as owner; UpdateAmbientSounds
            // lowers one or both straight away.
            _soundController.PlaySound(this, _groundSound, true, 1f, 1f);

            _waterSound = "Assets/Events/Expedition/" + _templateId + "/Sounds/exp_beach.wav";
            
            _soundController.PlaySound(this, _waterSound, true, 1f, 1f);

            UpdateAmbientSounds();
        }

        public void PlayMusic()
        {
            _musicSound = "Assets/Events/Expedition/" + _templateId + "/Sounds/exp_main.wav";
            
            _soundController.PlayMusic(_musicSound, true, true, false);
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case PlaySound sound:
                    _soundController.PlaySound(
                        $"Assets/Events/Expedition/{_expeditionSession.ExpeditionModel.TemplateID}/Sounds/{sound.Sound}.wav", 1f, 1f);
                    break;
            }

            return true;
        }

        private void UpdateAmbientSounds()
        {
            // When sound volume is zero or below, the factors keep their last values.
            if (_soundController.SoundVolume <= 0) return;
            // w counts sample points over ground: the centre, the left and right quarters, and the
            // lower and upper quarters (Unity screen y grows upward).
            float w = Raycast(new UnityEngine.Vector2(UnityEngine.Screen.width * .5f, UnityEngine.Screen.height * .5f));
            w += Raycast(new UnityEngine.Vector2(UnityEngine.Screen.width * .25f, UnityEngine.Screen.height * .5f));
            w += Raycast(new UnityEngine.Vector2(UnityEngine.Screen.width * .75f, UnityEngine.Screen.height * .5f));
            w += Raycast(new UnityEngine.Vector2(UnityEngine.Screen.width * .5f, UnityEngine.Screen.height * .25f));
            w += Raycast(new UnityEngine.Vector2(UnityEngine.Screen.width * .5f, UnityEngine.Screen.height * .75f));
            // Averaging keeps w between 0 and 1 in steps of 0.2; for example, 3 hits out of 5 set
            // ground to 0.6 and water to 0.4.
            w /= 5f;
            var s = 1f - w;

            SetVolume(s, _waterSound);
            SetVolume(w, _groundSound);
        }

        private void SetVolume(float volume, string sound)
        {
            _soundController.SetSoundFactorVolume(this, sound, volume);
        }

        private int Raycast(UnityEngine.Vector2 screenPosition)
        {
            // Returns 1 only when the point hits a grid element and that cell holds an object on
            // the Ground layer; otherwise it returns 0.
            var mouseElement = _expeditionSession.MapView.CameraBehaviour.Camera.GetPointerGridElement(screenPosition);
            if (mouseElement == null) return 0;
            var groundElement =
                _expeditionSession.ObjectsManager.CurrentObjects.Get(MapLayer.Ground,
                    mouseElement.ClickedGridElement());
            if (groundElement == null) return 0;
            return 1;
        }

        public override void Dispose()
        {
            _soundController.StopMusic(_musicSound, true);
            _soundController.StopSound(this, _groundSound, true);
            _soundController.StopSound(this, _waterSound, true);
            _expeditionSession = null;
            _soundController = null;
        }

        /// <summary>
        /// Recomputes the ambience from the current camera view, so the volumes follow camera
        /// movement only while this is called repeatedly.
        /// </summary>
        public void Update()
        {
            UpdateAmbientSounds();
        }
    }
}
