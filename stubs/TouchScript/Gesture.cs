// Stand-in for TouchScript (TouchScript.Gestures): the game's files only import the namespace and use none of
// its members; the gestures' base class is here so that the namespace exists.
using UnityEngine;

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
    }
}
