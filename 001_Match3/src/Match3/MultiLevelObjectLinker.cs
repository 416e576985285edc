/*
 * Base component for board objects that look different at each damage level. Each GoByLevel entry
 * ties a level to a GameObject, destroy effect and animation names, and an idle animation. Awake
 * fixes MinLevel and MaxLevel, and every lookup clamps through AdaptLevel. SetNewLevel activates
 * only the matching entry's object and schedules an idle. Update polls nextIdleTime and PlayIdle
 * replays the idle and schedules the next one.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3 {
    public class MultiLevelObjectLinker : MonoBehaviour {
        public Animation animation;
        public List<GoByLevel> Objects;
        public Chip RootChip;
        public int MinLevel { get; protected set; }
        public int MaxLevel { get; protected set; }

        protected int curLevel;

        protected float nextIdleTime;

        protected virtual void Awake() {
            Init();
        }

        public void Init() {
            SetMinMaxLevels();
        }

        protected virtual void SetMinMaxLevels() {
            this.MinLevel = Objects.Select(a => a.Level).Min();
            this.MaxLevel = Objects.Select(a => a.Level).Max();
        }

        public virtual void SetNewLevel(int newLevel) {
            // Example: with levels 1 to 3, 5 becomes 3 and 0 becomes 1.
            newLevel = AdaptLevel(newLevel);
            this.curLevel = newLevel;
            // Idle stays off unless the entry for the new level names an idle animation.
            this.nextIdleTime = float.MaxValue;

            foreach (var a in Objects) {
                var activeNew = a.Level == newLevel;
                // SetActive is only called when the state actually changes.
                if (a.Go != null && a.Go.activeSelf != activeNew) {
                    a.Go.SetActive(activeNew);
                }

                if (activeNew && (!string.IsNullOrEmpty(a.IdleAnimName))) {
                    GenerateNextIdleTime(0);
                }
            }
        }

        public void PlayDestroyAnim(int level) {
            if (this.animation != null) {
                string animName = GetDestroyAnimNameOfLevel(level);

                if (!string.IsNullOrEmpty(animName)) {
                    this.animation.Play(animName);
                }
            }
        }

        /// <summary>
        /// The first entry whose Level matches wins; if none matches, the result is null.
        /// </summary>
        public string GetDestroyAnimNameOfLevel(int level) {
            level = AdaptLevel(level);

            foreach (var a in Objects) {
                if (a.Level == level) {
                    return a.DestroyAnimName;
                }
            }

            return null;
        }

        public string GetDestroyFxOfLevel(int level) {
            level = AdaptLevel(level);

            foreach (var a in Objects) {
                if (a.Level == level) {
                    return a.DestroyFxName;
                }
            }

            return null;
        }

        string GetIdleNameOfLevel(int level) {
            level = AdaptLevel(level);

            foreach (var a in Objects) {
                if (a.Level == level) {
                    return a.IdleAnimName;
                }
            }

            return null;
        }
        Animation GetIdleAnimOfLevel(int level) {
            level = AdaptLevel(level);

            foreach (var a in Objects) {
                if (a.Level == level) {
                    return a.animation;
                }
            }

            return null;
        }

        protected int AdaptLevel(int level) {
            return Mathf.Clamp(level, MinLevel, MaxLevel);
        }

        protected void GenerateNextIdleTime(float delta) {
            // Gives a time 8 to 13 seconds ahead plus delta. Example: Time.time 10, roll 4, delta
            // 0 gives 19.
            nextIdleTime = Time.time + 5f + Random.Range(3f, 8f) + delta;
        }

        void Update() {
            if (Time.time >= nextIdleTime) {
                PlayIdle();
            }
        }

        protected void PlayIdle() {
            var name = GetIdleNameOfLevel(curLevel);
            var anim = GetIdleAnimOfLevel(curLevel);

            if (!string.IsNullOrEmpty(name) && anim != null) {
                // Rewinding to zero makes the clip restart even if it is still playing.
                anim[name].time = 0;
                anim.Play(name);

                // The extra 3 seconds put the next idle 11 to 16 seconds out.
                GenerateNextIdleTime(3f);
            }
        }
    }

    [System.Serializable]
    public class GoByLevel {
        public GameObject Go;
        public int Level;
        public string DestroyFxName;

        public Animation animation;
        public string DestroyAnimName;
        public string IdleAnimName;
    }
}
