/*
 * Proxies a Transform in the help editor. When WithAnimation is set, enabling fires the PlayAppear
 * trigger on the instance, and validation resets the proxy options to standard behaviour.
 */
using Weldavo.Core;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.Helpers;
using UnityEngine;
using Match3;


namespace HelpEditor
{
    public class BombAnimatorProxy : ComponentProxy<Transform>
    {
        public bool WithAnimation = false;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (WithAnimation)
            {
                AnimationHelper.SetAnimationTrigger(Instance, "PlayAppear");
            }
        }

        public override void OnValidate()
        {
            base.OnValidate();
            Options.SetStandardBehaviour();
        }
    }
}
