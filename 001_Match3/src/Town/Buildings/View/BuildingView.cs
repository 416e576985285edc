using Town.Buildings.View.Sphere;
using UnityEngine;

namespace Town.Buildings.View
{
    /// <summary>One building of a world: the building itself and the sphere shown on its place until it is built.</summary>
    public class BuildingView : MonoBehaviour
    {
        public GameObject Building;
        public BuildingSphereComponent Sphere;

        public BuildingState State { get; set; }
    }
}
