/*
 * Module injections for the pouch. Each builds a prefab path from the model's template ID and the
 * prefab name, and carries the model so the created module can read it. The root ID places the
 * prefab, the model ID identifies it, and the order value defaults to int.MaxValue.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using UI.Components.Module;
using UnityEngine;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchInjection : ModuleInjection
    {
        public readonly MagicPouchModel Model;

        protected MagicPouchInjection(MagicPouchModel model, string prefab, string rootID, int order = int.MaxValue)
            : base($"Assets/Events/MagicPouch/{model.TemplateID}/Prefabs/Inject/{prefab}.prefab", rootID, model.ID, order)
        {
            Model = model;
        }
    }

    public class MagicPouchWidgetInjection : MagicPouchInjection
    {
        /// <summary>
        /// Widgets use the fixed order 3 instead of the default.
        /// </summary>
        public MagicPouchWidgetInjection(MagicPouchModel model, string prefab, string rootID) 
            : base(model, prefab, rootID, 3)
        {
        }
    }

    public class MagicPouchModuleInjection : MagicPouchInjection
    {
        /// <summary>
        /// Set by the model: current rewards for level select, untaken rewards for victory.
        /// </summary>
        public readonly List<Reward> Rewards;
        
        public MagicPouchModuleInjection(MagicPouchModel model, List<Reward> rewards, string prefab, string rootID)
            : base(model, prefab, rootID)
        {
            Rewards = rewards;
        }
    }

    public class MagicPouchWarningInjection : MagicPouchInjection
    {
        public MagicPouchWarningInjection(MagicPouchModel model, string prefab, string rootID) 
            : base(model, prefab, rootID)
        {
        }
    }
}
