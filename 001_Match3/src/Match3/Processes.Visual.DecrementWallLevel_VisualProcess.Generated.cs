/*
 * Plays the wall sound and the wall's destroy animation for the level it had before the hit. On
 * exit it destroys the wall object if that level was 1.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DecrementWallLevel_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _oldLevel;

        public DecrementWallLevel_VisualProcess(GameObject go, int oldLevel, int duration) : base(duration)
        {
            _go = go;
            _oldLevel = oldLevel;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.wall);
            _go.GetComponent<WallObjectLinker>().PlayDestroyAnim(_oldLevel);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // A wall whose old level was 1 has been lowered to 0, so its object is removed.
            if (_oldLevel == 1)
            {
                Object.Destroy(_go);
            }
        }
    }
}
