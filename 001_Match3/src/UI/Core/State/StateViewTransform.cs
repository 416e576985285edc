/*
 * Moves, rotates and scales a RectTransform according to the container state. Each Element holds a
 * TransformData snapshot, and Default is used for states no element lists. Snapshots are captured
 * from the live RectTransform with Bake and written back with Apply. OnValidate links every
 * snapshot to Target so the inspector Bake buttons know which transform to read.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Core.State
{
    public class StateViewTransform : StateViewBase
    {
        /// <summary>
        /// Snapshot of anchored position, local Euler rotation and local scale. Target is
        /// NonSerialized, so it is not kept in the asset and must be set again by OnValidate before
        /// the parameterless Bake can work.
        /// </summary>
        [System.Serializable]
        public class TransformData
        {
            public Vector2 AnchoredPosition = Vector2.zero;
            public Vector3 LocalRotation = Vector3.zero;
            public Vector3 LocalScale = Vector3.one;
            [System.NonSerialized]
            public RectTransform Target;

            public void Bake(RectTransform target)
            {
                AnchoredPosition = target.anchoredPosition;
                // Unity reports localEulerAngles in its own normalized form, so an entered -90 can
                // be stored as 270; both describe the same rotation.
                LocalRotation = target.localEulerAngles;
                LocalScale = target.localScale;

            }
            public void Apply(RectTransform target)
            {
                target.anchoredPosition = AnchoredPosition;
                target.localEulerAngles = LocalRotation;
                target.localScale = LocalScale;
            }

            [Button]
            public void Bake()
            {
                if (Target == null)
                    return;

                Bake(Target);

            }
        }

        [System.Serializable]
        public class Element
        {
            public List<string> States { get; set; }
            [ValueDropdown(nameof(States), IsUniqueList = true)]
            public List<string> IncludeStates = new List<string>();
            public TransformData Data = new TransformData();
        }

        public RectTransform Target;

        public List<Element> Elements = new List<Element>();     
        public TransformData Default = new TransformData();

        private List<string> _states;

        [Button]
        public void OnValidate()
        {
            if (Target == null)
            {
                Target = GetComponent<RectTransform>();
            }

            foreach(var element in Elements)
            {
                element.Data.Target = Target;
            }

            Default.Target = Target;
        }

        /// <summary>
        /// Overrides the base Reset without calling it, so the parent container is not revalidated
        /// from here. OnValidate must run first; otherwise Default.Target is null and Bake skips.
        /// Default then records the current position, rotation and scale.
        /// </summary>
        protected override void Reset()
        {
            OnValidate();
            Default.Bake();            
        }

        public override void OnStateChange(string state)
        {
            if (Target == null)
                return;

            foreach (var element in Elements)
            {
                if (element.IncludeStates.Contains(state))
                {
                    element.Data.Apply(Target);
                    return;
                }
            }

            Default.Apply(Target);
        }

        /// <summary>
        /// Elements with no list store a reference to states, while existing lists are refilled in
        /// place.
        /// </summary>
        public override void SetStates(List<string> states)
        {
            _states = states;

            foreach (var element in Elements)
            {
                if (element.States != null)
                {
                    element.States.Clear();
                    element.States.AddRange(states);

                    continue;
                }
                element.States = states;
            }
        }
    }
}
