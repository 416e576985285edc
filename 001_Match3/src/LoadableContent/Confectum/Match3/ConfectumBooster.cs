/*
 * Unity component whose only content is a reference to a Root transform.
 */
using UnityEngine;

namespace LoadableContent.Confectum.Match3
{
    public class ConfectumBooster : MonoBehaviour
    {
        public Transform Root;
    }
}
