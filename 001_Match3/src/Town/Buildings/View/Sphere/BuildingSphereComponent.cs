using Weldavo.Core.ComponentProxy;
using UnityEngine;

namespace Town.Buildings.View.Sphere
{
    public class BuildingSphereComponent : MonoBehaviour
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

    }

    public class BuildingSphereComponentProxy : ComponentProxy<BuildingSphereComponent>
    {
        public int Order;
        protected override bool IsManual => true;
        
        public override void OnValidate()
        {
            base.OnValidate();

            if (IsComponentExists)
            {
                Component.SetSortingLayer(Order);
            }
        }
    }
}
