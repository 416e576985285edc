/*
 * Window with a single click action that opens the Android cross-promotion link from game data
 * settings, then closes itself.
 */
using UnityEngine;

namespace UI.CrossPromoUI
{
    public class CrossPromoUI : WindowUIBase
    {
        [UIAction]
        public void OnClick()
        {
            Application.OpenURL(GetLink());
            Close();
        }

        string GetLink()
        {
            return GameSession.GameData.GetCrossPromoSetting(Welrafen.MCMU.GD.CrossPromoSettingsId.AndroidLink);
        }
    }
}
