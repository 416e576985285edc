/*
 * Singleton asset holding a width fraction limited to 0–1 in the inspector; GetSafeRect returns
 * Unity's current Screen.safeArea in pixels.
 */
using System;
using Weldavo.Core.Singleton;
using UnityEngine;
using Newtonsoft.Json;

namespace UI.SafeRectWindowModule
{
    [CreateAssetMenu(fileName = "SafeRectWindowModuleData", menuName = "SYTAREX/Singleton/SafeRectWindowModuleData")]
    public class SafeRectWindowModuleData: SOSingleton<SafeRectWindowModuleData> 
    {
        [Range(0, 1)]
        public float WidthPercent;

        public Rect GetSafeRect()
        {
            return Screen.safeArea;
        }

    }
}
