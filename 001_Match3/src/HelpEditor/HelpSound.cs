/*
 * Plays a sound by string name or by enum name, preferring the string when it is non-empty. When
 * the sound controller proxy singleton exists, the sound plays through the proxy directly, which
 * also works outside play mode. Otherwise a PlaySound UI event is raised, but only while the
 * application is playing. Playback starts on enable when the flag is set, from the inspector
 * button, or from an animation event.
 */
using Weldavo.Core.Singleton;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UnityEngine;

namespace HelpEditor
{
    [ExecuteInEditMode]
    public class HelpSound : MonoBehaviour
    {
        public string ClipName;
        public AudioClipName ClipNameEnum;

        [InfoBox("Play OnEnable or call `Play` by animation event", InfoMessageType.Info)]
        public bool PlayOnAwake;

        void OnEnable()
        {
            if (PlayOnAwake)
            {
                Play();
            }
        }

        [Button]
        public void Play()
        {
            if (SingleScript<HelpSoundControllerProxy>.Exists)
            {
                if (!string.IsNullOrEmpty(ClipName))
                {
                    SingleScript<HelpSoundControllerProxy>.Instance.PlaySound(ClipName);
                }
                else
                {
                    SingleScript<HelpSoundControllerProxy>.Instance.PlaySound(ClipNameEnum);
                }
            }
            else
            {
                // Without the proxy, nothing plays in edit mode.
                if (!Application.isPlaying)
                    return;
                if (!string.IsNullOrEmpty(ClipName))
                {
                    UIEventManager.OnEvent(new PlaySound(ClipName));
                }
                else
                {
                    UIEventManager.OnEvent(new PlaySound(ClipNameEnum));
                }
            }
        }
    }
}
