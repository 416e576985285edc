/*
 * Names a map element's root transform and animator; GetRoot falls back to the element's own
 * transform when Root is unset or destroyed.
 */
using UnityEngine;

namespace Stories.Map
{
    public class MapElementBinding : MonoBehaviour
    {
        public Transform Root;
        public Animator Animator;

        public Transform GetRoot()
        {
            return Root ? Root : transform;
        }
    }
}
