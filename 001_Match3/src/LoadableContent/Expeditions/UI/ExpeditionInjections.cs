/*
 * Describes module injections whose prefabs sit under a per-template expedition asset folder,
 * along with the UI root each one attaches to. Each constructor builds the prefab path from the
 * model's TemplateID and a prefab name, then hands it with a root ID to ModuleInjection. The
 * subclasses differ in prefab subfolder, root, order value and the extra display data they carry.
 */
using Welrafen.MCMU.GD;
using UI.Components.Module;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionInjection : ModuleInjection
    {
        public readonly ExpeditionModel Model;

        /// <summary>
        /// Example: TemplateID "Alpha" and prefab "Timer" give
        /// Assets/Events/Expedition/Alpha/Prefabs/Inject/Timer.prefab. The model ID is passed as
        /// the third base argument, and order defaults to int.MaxValue.
        /// </summary>
        protected ExpeditionInjection(ExpeditionModel model, string prefab, string rootID, int order = 2147483647)
            : base("Assets/Events/Expedition/" + model.TemplateID + "/Prefabs/Inject/" + prefab + ".prefab", rootID, model.ID, order)
        {
            Model = model;
        }
    }

    public class ExpeditionWidgetInjection : ExpeditionInjection
    {
        /// <summary>
        /// Widget injections pass order 0 instead of the int.MaxValue default.
        /// </summary>
        public ExpeditionWidgetInjection(ExpeditionModel model, string prefab, string rootID)
            : base(model, prefab, rootID, 0) { }
    }

    public class ExpeditionRewardInjection : ExpeditionInjection
    {
        /// <summary>
        /// Reward prefabs live in a Reward subfolder of Inject and attach under the root ID "icon"
        /// with the default order.
        /// </summary>
        public ExpeditionRewardInjection(ExpeditionModel model, string prefab) : base(model, "Reward/" + prefab, "icon") { }
    }

    public class ExpeditionOverlayInjection : ModuleInjection
    {
        public readonly ExpeditionModel Model;

        public readonly Vector2 Position;

        /// <summary>
        /// Unlike ExpeditionInjection, this passes the prefab name rather than the model ID as the
        /// third base argument and gives no order. Position is only stored.
        /// </summary>
        public ExpeditionOverlayInjection(ExpeditionModel model, string prefab, string rootID, Vector2 position)
            : base("Assets/Events/Expedition/" + model.TemplateID + "/Prefabs/Inject/" + prefab + ".prefab", rootID, prefab)
        {
            Model = model;
            Position = position;
        }
    }

    public class ExpeditionCharacterInjection : ExpeditionOverlayInjection
    {
        public bool HeartsActive;

        public bool InfiniteLives;

        public string Emotion;

        /// <summary>
        /// Leaves HeartsActive and InfiniteLives false and Emotion null.
        /// </summary>
        public ExpeditionCharacterInjection(ExpeditionModel model, string prefab, string rootID) : base(model, prefab, rootID, Vector2.zero)
        { }

        public ExpeditionCharacterInjection(ExpeditionModel model, string prefab, string rootID, DialogueTemplate.CharacterEmotion emotion, bool heartsActive = false, bool infiniteLives = false)
            : base(model, prefab, rootID, Vector2.zero)
        {
            InfiniteLives = infiniteLives;
            HeartsActive = heartsActive;
            // The emotion is kept as its enum name string.
            Emotion = emotion.ToString();
        }
    }
}
