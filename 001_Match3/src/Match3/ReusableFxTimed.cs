/*
 * After Play, the effect returns itself to its pool `_duration` seconds later through Invoke,
 * unless auto-return is switched off or the application is not playing.
 */
using UnityEngine;

namespace Match3
{
    public class ReusableFxTimed : ReusableFxBase
    {
        [SerializeField] private float _duration;

        /// <summary>
        /// This setting persists across pool reuses; nothing here sets it back to true.
        /// </summary>
        private bool _useAutoReturnToCache = true;

        public void SetAutoReturnToCache(bool state)
        {
            _useAutoReturnToCache = state;
        }

        protected override void OnPlay()
        {
            if (!_useAutoReturnToCache)
            {
                return;
            }

            if (Application.isPlaying)
            {
                Invoke(nameof(ReturnToCache), _duration);
            }
        }
    }
}
