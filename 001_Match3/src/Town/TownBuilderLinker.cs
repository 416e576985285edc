/*
 * Exposes the building id set in the inspector.
 */
using Configs;
using UnityEngine;

namespace Town
{
    public class TownBuilderLinker : MonoBehaviour
    {
        [SerializeField] private int _id;

        public int GetBuildingID()
        {
            return _id;
        }
    }
}
