/*
 * A clickable building sphere that shows one of several child objects as its visual state and
 * plays a click animation through SphereAnimator. The proxy passes its Order to SetSortingLayer
 * whenever it validates and the component exists.
 */
using Weldavo.Core.ComponentProxy;
using UnityEngine;

namespace Town.Buildings.View.Sphere
{
    public class BuildingSphereComponent : MonoBehaviour, ITownClickable
    {
        public SphereAnimator SphereAnimator;
        public GameObject SphereDestroy;
        public GameObject NextGlow;
        public GameObject SphereGlow;
        public GameObject SphereNormal;
        public GameObject SphereTray;

        public void SetSortingLayer(int value)
        {
        }

        public void ToNormal()
        {
            // Everything is switched off first so only the normal sphere stays visible; all five
            // object references must be assigned.
            DisableAll();
            SphereNormal.SetActive(true);
        }
        
        public void DisableAll()
        {
            SphereNormal.SetActive(false);
            SphereDestroy.SetActive(false);
            NextGlow.SetActive(false);
            SphereGlow.SetActive(false);
            SphereTray.SetActive(false);
        }

        // a click on the sphere plays its click animation, then the normal one again; press and release show nothing
        public void OnClick()
        {
            SphereAnimator.Play(SphereAnimation.Click, SphereAnimator.PlayDefault, true);
        }

        public void OnDown()
        {
        }

        public void OnUp()
        {
        }
    }

    public class BuildingSphereComponentProxy : ComponentProxy<BuildingSphereComponent>
    {
        /// <summary>
        /// Value handed to the component's SetSortingLayer on each validation.
        /// </summary>
        public int Order;
        protected override bool IsManual => true;
        
        public override void OnValidate()
        {
            base.OnValidate();

            // The component is touched only when the proxy reports that it exists, so validating
            // without one does nothing.
            if (IsComponentExists)
            {
                Component.SetSortingLayer(Order);
            }
        }
    }
}
