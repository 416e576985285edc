/*
 * Asset that holds levels as a single serialized string, hidden from the inspector.
 */
using UnityEngine;

namespace Expeditions.Resources
{
    public class LevelsKeeper : ScriptableObject
    {
        [HideInInspector, SerializeField] public string LevelsString;
    }
}
