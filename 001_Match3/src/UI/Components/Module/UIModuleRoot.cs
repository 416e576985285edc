/*
 * Named anchor for injected modules: ID is matched against ModuleInjection.RootID, and
 * UIModuleInjector maintains Injections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Components.Module
{
    public class UIModuleRoot : MonoBehaviour
    {
        public string ID;
        public List<UIModule> Injections;
    }
}
