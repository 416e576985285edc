/*
 * List items for reward rows. Each element spreads itself evenly across its parent by setting its
 * horizontal anchors from its sibling index. A Reward shows its icon and localized count, and a
 * string shows as plain text. RewardElements renders Reward models with the element prefab and any
 * other model with the separator prefab.
 */
using Weldavo.Core.Common;
using UnityEngine;
using UnityEngine.AddressableAssets.Components;
using UnityEngine.AddressableAssets;
using Utils.LocaleData;

namespace LoadableContent.Cryptex.UI
{
    public class RewardElement : ImageAndTextView, IListViewComponent
    {
        public object AssetKey { get; set; }

        public void Initialize(object model)
        {
            RectTransform rectTransform = (RectTransform)transform;
            int count = rectTransform.parent.childCount;
            int index = rectTransform.GetSiblingIndex();
            // Example: index 2 of 5 children gives anchor 0.5, and a lone child sits at 0.
            float anchor = count > 1 ? (float) index / (count - 1) : 0f;
            rectTransform.anchorMin = new Vector2(anchor, rectTransform.anchorMin.y);
            rectTransform.anchorMax = new Vector2(anchor, rectTransform.anchorMax.y);
            switch (model)
            {
                case Reward item:
                    // The 42f value is passed unchanged to the helper.
                    var description = RewardHelper.GetRewardDescription(item, RewardHelper.RewardDescriptionType.SHORT, 42f);
                    SetImageFromAtlas(description.Icon);
                    SetText(description.Count.Localize());
                    break;
                case string text:
                    SetText(text);
                    break;
            }
        }
    }

    public class RewardElements : ListView
    {
        public AssetReference Separator;

        public AssetReference GetRenderer(object model)
        {
            switch (model)
            {
                case Reward item:
                    return ElementSource;
                default:
                    return Separator;
            }
        }
    }
}
