/*
 * The ingredient bee model that sits on a chip and sets HasIngredientBee while attached. It has no
 * destroy handling of its own. The Honey and MultiLevelGlass models queue removal of the chip's
 * top model when this flag is set.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelIngredientBee : ChipModelBase
    {
        public ChipModelIngredientBee(Chip rootChip) : base(rootChip)
        {
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Ingredient_Bee";
        }

        /// <summary>
        /// Left empty on purpose, because removal is queued by the layer beneath when that layer is
        /// destroyed.
        /// </summary>
        public override void OnDestroy(HitReasonBase hitReason)
        {
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasIngredientBee = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasIngredientBee = false;
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            throw new System.Exception($"{GetType()} can't be OnHit -> always on destroy");
        }

        /// <summary>
        /// Static, so the UI can resolve the collected-bee fly prefab without a model instance.
        /// </summary>
        public static string GetUiElementName_FlyToTask_ReleaseIngredient()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/IngredientBeeCollected";
        }
    }
}
