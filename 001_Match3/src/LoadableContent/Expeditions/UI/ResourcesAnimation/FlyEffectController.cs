/*
 * Plays a burst of effects that fly from one world point to another, plus one departure effect at
 * the start point. Each flight raises a shared input-blocker count, and its completion callback
 * lowers it again. Later flights are shorter and their Animator runs faster to match. The caller's
 * action runs when flight 0 ends, and every spawned object is destroyed on a timer that is
 * disposed with this component.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.ResourcesAnimation
{
    public class FlyEffectController : MonoBehaviour
    {
        private static readonly int Speed = Animator.StringToHash("Speed");

        public GameObject DepartureEffect;
        public GameObject FlyEffect;

        public float DepartureEffectLifetime = 2.5f;
        public float FlyEffectLifetime = 2.5f;
        public float DecreaseDuration = .1f;

        [InlineEditor]
        public TransformLerpSettingsBase LerpSettings;

        public void Play(Vector3 from, Vector3 to, int count, Action complete)
        {
            for (var i = 0; i < count; i++)
            {
                EventSystemController.IncreaseBlockerCount();
                
                // Each flight is DecreaseDuration shorter than the one before, and the Animator
                // speed rises by the same ratio. With a base time of 1 and DecreaseDuration 0.1,
                // the third effect (i = 2) flies for 0.8 at speed 1.25.
                var baseTime = LerpSettings.GetTime();
                var time = baseTime - i * DecreaseDuration;
                var multiplier = baseTime / time;

                var index = i;
                var flyEffect = this.InstantiateEffect(FlyEffect, from);

                // The cast gives ?? a common type. The lerp drives the effect's IAlphaAdapter
                // component when it has one, and its plain Transform otherwise.
                var model = new TransformLerpBehaviourModel((Component)flyEffect.GetComponent<IAlphaAdapter>() ?? flyEffect.transform, from, to, null);
                flyEffect.GetComponent<Animator>().SetFloat(Speed, multiplier);
                TransformLerpBehaviour.PlaySequence(new List<TransformLerpBehaviourModel>{model}, LerpSettings, time, () =>
                {
                    // When GetTime returns the same value on each call, flight 0 is the longest,
                    // so complete fires once, as the last effect lands.
                    if (index == 0)
                    {
                        complete?.Invoke();
                    }

                    EventSystemController.DecreaseBlockerCount();
                });
                // The fly effect is destroyed after FlyEffectLifetime whether or not its lerp has
                // finished.
                Observable.Timer(TimeSpan.FromSeconds(FlyEffectLifetime)).Subscribe(l =>
                {
                    flyEffect.gameObject.SafeDestroy();
                }).AddTo(this);
                
            }
            
            var departureEffect = this.InstantiateEffect(DepartureEffect, from);
            Observable.Timer(TimeSpan.FromSeconds(DepartureEffectLifetime)).Subscribe(l =>
            {
                departureEffect.gameObject.SafeDestroy();
            }).AddTo(this);
        }

        private GameObject InstantiateEffect(GameObject effect, Vector3 from)
        {
            var departureEffect = Instantiate(effect, transform, true);
            departureEffect.transform.Reset();
            departureEffect.transform.position = from;
            return departureEffect;
        }
    }
}
