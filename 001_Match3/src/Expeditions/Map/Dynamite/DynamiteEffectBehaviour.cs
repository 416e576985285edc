/*
 * When this component is disabled, it spawns a copy of Effect at its position and destroys that
 * copy after Duration seconds; the timer is tied to the copy's lifetime.
 */
using System;
using Weldavo.Core.Helpers;
using UniRx;
using UnityEngine;

namespace Expeditions.Map.Dynamite
{
    public class DynamiteEffectBehaviour : MonoBehaviour
    {
        public GameObject Effect;
        public float Duration = 2.0f;

        public void OnDisable()
        {
            var effect = Instantiate(Effect);
            effect.transform.position = transform.position;
            Observable.Timer(TimeSpan.FromSeconds(Duration)).Subscribe(l2 =>
            {
                effect.SafeDestroy();
            }).AddTo(effect);
        }
    }
}
