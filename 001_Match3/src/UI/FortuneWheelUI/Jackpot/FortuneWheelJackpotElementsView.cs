/*
 * Fills one image-and-text view per jackpot model, in list order. The text goes through
 * LocalizeAsTime and is hidden when empty, as it is for single-count rewards.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.GD;

namespace UI.FortuneWheelUI.Jackpot
{
    public class FortuneWheelJackpotElementsView:ListView<ImageAndTextView>
    {
        public void Set(List<FortuneWheelJackpotElementModel> elements)
        {
            Set(elements, (model, i, view) =>
            {
                view.SetImageFromAtlas(model.Icon);
                view.SetText(model.Text.LocalizeAsTime());
                view.Text.gameObject.SetActive(!string.IsNullOrEmpty(model.Text));
            });
        }
    }
}
