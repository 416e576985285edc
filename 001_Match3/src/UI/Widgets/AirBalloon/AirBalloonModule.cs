/*
 * Runs after the base module initialization. It deactivates the game object of each transform in
 * HiddenObjects, then sets this module's local position to (0, 150) and its local scale to 1.75.
 */
using System.Collections.Generic;
using UI.Components.Module;
using UnityEngine;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonModule : UIModule
    {
        public List<Transform> HiddenObjects;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);

            foreach (var go in HiddenObjects)
            {
                go.gameObject.SetActive(false);
            }

            var trans = transform;
            trans.localPosition = new Vector3(0, 150);
            // The two-argument Vector3 constructor leaves z at 0, so the local scale becomes
            // (1.75, 1.75, 0).
            trans.localScale = new Vector3(1.75f, 1.75f);
        }
    }
}
