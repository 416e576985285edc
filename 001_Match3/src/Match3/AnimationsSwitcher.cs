/*
 * Keeps one randomly chosen GAF clip playing from a serialized set, and picks another whenever a
 * clip reports that it stopped. OnEnable hides every clip and subscribes to each clip's stop
 * event. OnDisable unsubscribes, and Start plays the first random pick.
 */
using System;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

namespace Match3
{
    public class AnimationsSwitcher : ReusableObject
    {
        [SerializeField]
        private GAFBakedMovieClip[] _clips;

        private GAFBakedMovieClip _currentMovieClip;
        
        private void OnEnable()
        {            
            for (int i = 0; i < _clips.Length; i++)
            {
                _clips[i].gameObject.SetActive(false);
                _clips[i].on_stop_play += OnStopPlayAnimation;
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < _clips.Length; i++)
            {
                _clips[i].on_stop_play -= OnStopPlayAnimation;
            }
        }

        private void Start()
        {
            StartRandomAnimation();
        }

        private void StartRandomAnimation(int index = -1)
        {
            if (_currentMovieClip != null)
            {
                _currentMovieClip.stop();
                _currentMovieClip.gameObject.SetActive(false);
            }
            // Random.Range with ints excludes the upper bound, so the pick runs from 0 to Length -
            // 1, and the clip that just stopped may be picked again.
            index = (index == -1) ? UnityEngine.Random.Range(0, _clips.Length) : index;
            _currentMovieClip = _clips[index];
            _currentMovieClip.gameObject.SetActive(true);
            _currentMovieClip.play();
        }

        private void OnStopPlayAnimation(IGAFMovieClip obj)
        {
            StartRandomAnimation();
        }
    }
}
