/*
 * Holds plain data for one reward entry, plus a list view that fills ImageAndTextView items from
 * that data. Each view gets its icon from the atlas and its text localized as time. The text
 * object is hidden when the model text is null or empty.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.LocaleManager;
using LoadableContent.TournamentsGD;
using UI.Common.Rewards;
using UnityEngine;
using UI.Common.Timer;
using UI.SnapList;
using Utils;

namespace UI.Tournaments.RewardUI
{
    public class RewardElementModel
    {
        public string Icon;
        public string Text;
        public RewardType RewardType;
        public string RewardId;
    }

    public class RewardsElementsView : ListView<ImageAndTextView>
    {
        public void Set(List<RewardElementModel> elements)
        {
            Set(elements, (model, i, view) =>
            {
                view.SetImageFromAtlas(model.Icon);
                view.SetText(model.Text.LocalizeAsTime());
                // Views without a Text component skip the visibility toggle and only receive the
                // icon and text calls.
                if (view.Text != null)
                    view.Text.gameObject.SetActive(!string.IsNullOrEmpty(model.Text));

            });
        }
    }
}
