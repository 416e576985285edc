/*
 * Base injection for Cryptex UI prefabs, which are placed into a screen root tagged with the event
 * ID.
 */
using System;
using UI.Components.Module;

namespace LoadableContent.Cryptex.UI
{
    public class CryptexInjection : ModuleInjection
    {
        public readonly CryptexModel Model;

        /// <summary>
        /// Builds the prefab path under the template's Inject folder. Example: the prefab
        /// "CryptexModule" resolves to ".../Prefabs/Inject/CryptexModule.prefab". The default order
        /// is Int32.MaxValue.
        /// </summary>
        protected CryptexInjection(CryptexModel model, string prefab, string rootID, int order = Int32.MaxValue)
            : base($"Assets/Events/Cryptex/{model.TemplateID}/Prefabs/Inject/{prefab}.prefab", rootID, model.ID, order)
        {
            Model = model;
        }
    }
}
