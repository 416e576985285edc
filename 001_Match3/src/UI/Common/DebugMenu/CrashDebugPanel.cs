/*
 * Debug actions that force the application to crash, or free memory by running garbage collection
 * before and after unloading unused assets.
 */
using System;
using UnityEngine;

namespace UI.Common.DebugMenu
{
    public class CrashDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void Crash()
        {
            Application.ForceCrash(0);
        }

        [UIAction]
        public void GCCollect()
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
