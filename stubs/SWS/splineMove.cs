// Stand-in for Simple Waypoint System (SWS): the game's files only import the namespace and use none of its
// members; the path-following component is here so that the namespace exists.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
    }
}
