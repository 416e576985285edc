/*
 * Module that shows the pouch icon for the current tier and a tooltip listing the rewards from its
 * injection. A click plays a short touch animation on the content.
 */
using Weldavo.Core.Common;
using Weldavo.Core.Helpers;
using DG.Tweening;
using UI.Common.Tooltip;
using UI.Components.Module;
using UI;
using UnityEngine.UI;
using UnityEngine;
using Utils;
using Image = UnityEngine.UI.Image;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchModule : UIModule
    {
        public RectTransform Content;
        public Image Icon;
        public Image Tier;
        public Image Shadow;
        public RewardTooltip Tooltip;
        
        private Sequence _sequence;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            var model = ((MagicPouchModuleInjection) injection).Model;
            // The icon set is picked by the model's current tier; the Icon image takes the
            // config's Image sprite.
            var iconConfig = model.GetIconConfig(model.Tier);

            Icon.sprite = iconConfig.Image;
            Tier.sprite = iconConfig.Tier;
            Shadow.sprite = iconConfig.Shadow;
            
            Tooltip.Initialize(((MagicPouchModuleInjection) injection).Rewards);
            Tooltip.transform.SetLocalY(iconConfig.TooltipOffset);
        }

        [UIAction]
        public void OnClick()
        {
            // While a touch animation is running, clicks are ignored. The sequence's own callback
            // clears the field, which lets the next click start a new one.
            if (_sequence != null) 
                return;
            
            _sequence = Content.DoTouch(0.15f).AppendCallback(() =>
            {
                _sequence = null;
            });
        }
    }
}
