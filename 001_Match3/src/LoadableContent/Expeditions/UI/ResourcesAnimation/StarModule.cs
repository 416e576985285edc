/*
 * Starts the star animation by firing the Animator's Play trigger, whose hash is computed once and
 * shared by all instances.
 */
using DG.Tweening;
using Weldavo.Core.Helpers;
using UI.Components.Module;
using UnityEngine;
using Zenject;

namespace LoadableContent.Expeditions.UI.ResourcesAnimation
{
    public class StarModule : UIModule
    {
        private static readonly int PLAY = Animator.StringToHash("Play");

        public Animator Animator;

        public void Play()
        {
            this.Animator.SetTrigger(PLAY);
        }
    }
}
