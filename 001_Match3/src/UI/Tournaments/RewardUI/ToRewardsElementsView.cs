/*
 * Binds reward models to image-and-text views. The text passes through LocalizeAsTime, and the
 * label is hidden when the model's Text is null or empty.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Welrafen.MCMU.Managers.LocaleManager;

namespace UI.Tournaments.RewardUI
{
	public class ToRewardsElementsView : ListView<ImageAndTextView>
	{
		public void Set(List<TORewardElementModel> elements)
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
