using System;
using UnityEngine;

namespace Weldavo.Core.Fields
{
    /// <summary>A <see cref="ComponentField"/> that only links scripts (MonoBehaviours).</summary>
    [Serializable]
    public class MonoBehaviorField : ComponentField
    {
        protected override bool IsAccepted(UnityEngine.Component component)
        {
            return component is MonoBehaviour;
        }
    }
}
