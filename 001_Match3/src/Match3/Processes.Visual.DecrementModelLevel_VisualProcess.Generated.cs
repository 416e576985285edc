/*
 * Shows a multi-level object dropping a level. On entry its linker switches to the new level, and
 * the destroy effect belonging to the old level plays at the object's position.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DecrementModelLevel_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _oldLevel;
        private readonly int _newLevel;

        public DecrementModelLevel_VisualProcess(GameObject go, int oldLevel, int newLevel, int duration) : base(duration)
        {
            _go = go;
            _oldLevel = oldLevel;
            _newLevel = newLevel;
        }

        protected override void DoOnEnter()
        {
            MultiLevelObjectLinker linker = _go.GetComponent<MultiLevelObjectLinker>();
            linker.SetNewLevel(_newLevel);
            string fxName = linker.GetDestroyFxOfLevel(_oldLevel);
            PlayDestroyFxByLevel(_go.transform.position, fxName);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }

        /// <summary>
        /// Returns null without spawning anything when the level has no effect name. Otherwise it
        /// takes an instance from the resource cache, places it at the given position with z forced
        /// to -5, plays it and returns it.
        /// </summary>
        private GameObject? PlayDestroyFxByLevel(Vector3 pos, string fxName)
        {
            if (string.IsNullOrEmpty(fxName))
            {
                return null;
            }

            GameObject fx = M3Core.Instance.ResourceManager.GetInstanceFromCache(fxName);
            pos.z = -5f;
            fx.transform.position = pos;
            fx.GetComponent<ReusableFxBase>().Play(1f);
            return fx;
        }
    }
}
