using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace UI.Components.Module
{
    public class UIModuleInjector : MonoBehaviour
    {
        public List<UIModuleRoot> Roots;

        public void Inject(GameSession session, ModuleInjection injection)
        {
            var module = Inject(injection);
            if (module != null)
                module.Initialize(session, injection);
        }

        /// <summary>Injects the module and hands it (or null when there is no root for it) to the callback.</summary>
        public void Inject(GameSession session, ModuleInjection injection, Action<UIModule> onInjected)
        {
            var module = Inject(injection);
            if (module != null)
                module.Initialize(session, injection);
            onInjected?.Invoke(module);
        }

        public void Inject(GameSession session, List<ModuleInjection> injections)
        {
            foreach (var injection in injections)
                Inject(session, injection);
        }

        /// <summary>Takes the injected module out of its root and hands it (or null when it was not there) to the callback.</summary>
        public void Reject(ModuleInjection injection, Action<UIModule> onRejected)
        {
            var targetRoot = Roots.Find(moduleRoot => moduleRoot.ID == injection.RootID);
            var uiModule = targetRoot?.Injections.Find(module => module.InstanceID == injection.InstanceID);
            if (uiModule != null)
            {
                targetRoot.Injections.Remove(uiModule);
                SimplePool.Despawn(uiModule.gameObject);
            }
            onRejected?.Invoke(uiModule);
        }

        private UIModule Inject(ModuleInjection injection)
        {
            if (injection == null)
                return null;
            
            var targetRoot = Roots.Find(moduleRoot => moduleRoot.ID == injection.RootID);
            if (targetRoot == null)
                return null;

            var uiModule = targetRoot.Injections.Find(module => module.InstanceID == injection.InstanceID);
            
            if (uiModule != null)
                return uiModule;

            uiModule = SimplePool.Spawn(ResourcesProxy.Load<UIModule>(injection.Path).gameObject, targetRoot.transform).GetComponent<UIModule>();
            uiModule.InstanceID = injection.InstanceID;
            uiModule.transform.Reset();
            targetRoot.Injections.Add(uiModule);

            return uiModule;
        }

        private void OnDisable()
        {
            Clear();
        }

        private void Clear()
        {
            foreach (var root in Roots)
            {
                foreach (var injection in root.Injections)
                    SimplePool.Despawn(injection.gameObject);
                
                root.Injections = new List<UIModule>();
            }
        }
    }
}
