/*
 * Scene component that exposes loading parameters for other code to set or read.
 */
using UnityEngine;

namespace Loading
{
    public class LoadingParametersHolder : MonoBehaviour
    {
        public LoadingParameters Parameters;
    }
}
