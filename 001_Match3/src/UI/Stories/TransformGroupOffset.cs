/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace UI.Stories
{
    public class TransformGroupOffset : MonoBehaviour
    {
    }
}
