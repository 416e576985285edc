/*
 * Relays three start-booster toggles to main. Each call passes its booster type together with the
 * toggle's selected state, so both selecting and clearing reach main, unlike the panels that
 * ignore their bool.
 */
using UnityEngine;
using Welrafen.MCMU.GD;

public class LDStartBoostersPanel : LDBasePanel
{
    #region Inspector commands

    [UICallback]
    public void OnToggleBombAndCross(bool isSelected)
    {
        main.SetStartBoosterSelected(StartBoosterType.BombAndCross, isSelected);
    }

    [UICallback]
    public void OnToggleRainbow(bool isSelected)
    {
        main.SetStartBoosterSelected(StartBoosterType.Rainbow, isSelected);
    }

    [UICallback]
    public void OnToggleRainbowAndBlast(bool isSelected)
    {
        main.SetStartBoosterSelected(StartBoosterType.RainbowAndBlast, isSelected);
    }
    #endregion
}
