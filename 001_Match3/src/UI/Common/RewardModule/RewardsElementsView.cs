/*
 * Fills a list of image-and-text views from reward descriptions, each view getting its atlas icon
 * and localized count.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.LocaleManager;
using Utils.LocaleData;

namespace UI.Common.RewardModule
{
    public class RewardsElementsView : ListView<ImageAndTextView>
    {
        public void Set(List<RewardDescription> elements)
        {
            Set(elements, (model, i, view) =>
            {
                var countValue = model.Count.Localize(); 
                view.SetImageFromAtlas(model.Icon, model.IconAtlas);
                view.SetText(countValue.LocalizeAsTime());
                // The text object is hidden when the localized count is empty, and views without a
                // Text reference skip this step.
                if (view.Text != null)
                {
                    view.Text.gameObject.SetActive(!string.IsNullOrEmpty(countValue));
                }
            });
        }
    }
}
