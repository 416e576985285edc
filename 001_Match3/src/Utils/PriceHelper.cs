using System;
using Welrafen.MCMU.GD;

namespace Utils
{
    /// <summary>
    /// Prices in rubies of what a level sells: extra turns (the game setting lists one price per time the level
    /// was already continued, separated by commas; past its end the last price holds) and extra bomb ticks.
    /// </summary>
    public static class PriceHelper
    {
        public static Price GetBuyExtraTurnsPrice(GameData gameData, int continuedTimes)
        {
            var prices = gameData.GetGameSetting(GameSettingId.ExtraTurnsInMatch3Price)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var index = Math.Min(Math.Max(continuedTimes, 0), prices.Length - 1);
            return new Price(Constants.Items.Ruby, prices[index].Trim().GetInt());
        }

        public static Price GetBuyExtraBombTicksPrice(GameData gameData)
        {
            return new Price(Constants.Items.Ruby, gameData.GetGameSetting(GameSettingId.ExtraBombTicksPrice).Trim().GetInt());
        }
    }
}
