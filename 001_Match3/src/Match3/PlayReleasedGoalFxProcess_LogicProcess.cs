/*
 * Logic side of the goal release fx, which can be placed at a grid cell or at a world position.
 * Both public constructors run the private one first; it reads the ReusableFxGoal on the cached
 * prefab and sets the timer to that prefab's release duration. CreateVisualProcess then calls the
 * visual constructor that matches the kind of position given. Enter and exit do nothing.
 */
using UnityEngine;

namespace Match3
{
    using System;

    public class PlayReleasedGoalFxProcess_LogicProcess : LogicProcessBase
    {
        private readonly Action<ReusableFxGoal> callback;
        private readonly IPoint pos;
        /// <summary>
        /// Only the world-position constructor sets this. It decides whether pos or worldPos is
        /// read; the other one keeps its default value.
        /// </summary>
        private readonly bool useWorldPos;
        private readonly Vector2 worldPos;
        private readonly string prefab;

        private PlayReleasedGoalFxProcess_LogicProcess(string prefab, Action<ReusableFxGoal> callback)
        {
            this.callback = callback;
            this.prefab = prefab;

            var template = M3Core.Instance.ResourceManager.GetFromCache(prefab).GetComponent<ReusableFxGoal>();
            SetTimer(template.GetReleaseDuration());
        }

        public PlayReleasedGoalFxProcess_LogicProcess(string prefab, IPoint pos, Action<ReusableFxGoal> callback)
            : this(prefab, callback)
        {
            this.pos = pos;
        }

        public PlayReleasedGoalFxProcess_LogicProcess(string prefab, Vector2 worldPos, Action<ReusableFxGoal> callback)
            : this(prefab, callback)
        {
            useWorldPos = true;
            this.worldPos = worldPos;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            if (useWorldPos)
                return new PlayReleasedGoalFxProcess_VisualProcess(prefab, worldPos, callback, ProcessTimer.Duration);
            else
                return new PlayReleasedGoalFxProcess_VisualProcess(prefab, pos, callback, ProcessTimer.Duration);
        }
    }
}
