/*
 * Gathers a house object's Animator and ParticleSystem components into two public lists that are
 * rebuilt on each validation.
 */
using Weldavo.Core.Attributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;

namespace Weldavo.Core.ComponentProxy.Common.House
{
    public class HouseComponent : ComponentBase
    {
        public List<Animator> Animators = new List<Animator>();
        public List<ParticleSystem> Particles = new List<ParticleSystem>();

        public override void OnValidate()
        {
            base.OnValidate();
            // Both lists are replaced with components found on this object and its children;
            // GetComponentsInChildren skips inactive children by default, so objects disabled at
            // validation are left out.
            this.Animators = this.GetComponentsInChildren<Animator>().ToList();
            this.Particles = GetComponentsInChildren<ParticleSystem>().ToList();
        }
    }
}
