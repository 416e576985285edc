/*
 * Plays one named animation at a time on an object whose direct children each carry a baked GAF
 * clip. PlayAnimation finds the entry in Animations, activates only that entry's child, and
 * restarts its clip with the entry's wrap mode. For play-once clips it schedules PlayNextAnimation
 * after the clip's duration, which starts the entry's NextAnim. _currAnim tells that delayed call
 * which entry has just finished.
 */
using System.Collections.Generic;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

namespace Match3
{
    public class AnimController : MonoBehaviour
    {
        public List<AnimData> Animations;
        private AnimData _currAnim;

        public void PlayAnimation(string name)
        {
            var anim = FindAnimData(name);
            if (anim == null)
            {
                Debug.LogError("Uknown animation: " + name + " on gameObject: " + this.name);
                return;
            }
            _currAnim = anim;
            // Cancels any pending PlayNextAnimation from an earlier play-once clip, so it cannot
            // switch away from the animation started here.
            CancelInvoke();
            DisableAllButOne(anim.Child);
            var comp = anim.Child.GetComponent<GAFBakedMovieClip>();
            comp.setAnimationWrapMode(anim.WrapMode);
            comp.gotoAndPlay(0);
            if (comp.getAnimationWrapMode() == GAFWrapMode.Once)
            {
                Invoke("PlayNextAnimation", comp.duration());
            }
        }

        private AnimData FindAnimData(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (var v in Animations)
            {
                if (v.AnimName == name)
                {
                    return v;
                }
            }
            return null;
        }

        private void PlayNextAnimation()
        {
            if (_currAnim == null)
            {
                return;
            }
            PlayAnimation(_currAnim.NextAnim);
        }
        
        /// <summary>
        /// Child must be a direct child of this transform, or every child ends up inactive.
        /// </summary>
        private void DisableAllButOne(GameObject child)
        {
            foreach (Transform animation in transform)
            {
                animation.gameObject.SetActive(animation == child.transform);
            }
        }
    }

    [System.Serializable]
    public class AnimData
    {
        public string AnimName;
        public GAFWrapMode WrapMode;
        public GameObject Child;

        public string NextAnim;
    }
}
