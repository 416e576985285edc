/*
 * An edit-mode component with no members, so attaching it adds no behavior.
 */
using UnityEngine;

namespace Town
{
    [ExecuteInEditMode]
    public class DistanceScaler : MonoBehaviour
    {
        
    }
}
