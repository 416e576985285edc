/*
 * Module injection for a magic pouch. It builds the prefab path from the model's template id and
 * the given relative path, and keeps the model and rewards for the injected module.
 */
using System.Collections.Generic;
using UI.Components.Module;
using UnityEngine;

namespace LoadableContent.MagicPouch
{
    public class MagicPouchModuleInjection : ModuleInjection
    {
        public readonly MagicPouchModel Model;
        public readonly List<Reward> Rewards;

        public MagicPouchModuleInjection(MagicPouchModel model,
            List<Reward> rewards,
            string path, string rootID) :
            base($"MagicPouch/{model.TemplateID}/Prefabs/Inject/{path}", rootID, model.TemplateID)
        {
            Model = model;
            Rewards = rewards;
        }
    }
}
