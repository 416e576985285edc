/*
 * Colours the energy widget's count and percent texts after the base view update. The colour is
 * picked on each update from the current count and maximum. A single fixed colour overrides every
 * other when LanguageUtils.IsCurrentLanguageArial returns true.
 */
using Welrafen.MCMU.Utils;
using LoadableContent.Expeditions.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Expeditions.UI
{
    public class EnergyValueWidget : ExpeditionValueWidget
    {
        public Color EnergyArialColor = Color.black;

        public Color EnergyNormalColor = Color.white;

        public Color EnergyMaxColor = Color.green;

        public Color EnergyDangerColor = Color.red;

        protected override void UpdateView(IExpeditionValue value)
        {
            base.UpdateView(value);
            Color color = GetColor(value.GetCount(), value.GetMax());
            if (PercentText != null)
            {
                PercentText.color = color;
            }
            if (Count != null)
            {
                Count.color = color;
            }
        }

        private Color GetColor(int count, int max)
        {
            if (LanguageUtils.IsCurrentLanguageArial())
            {
                return EnergyArialColor;
            }

            // Checks run in order, so a low count beats reaching the maximum. With count 8 and max
            // 5, the danger colour is returned, and a count of exactly 10 still counts as danger.
            if (count <= 10)
            {
                return EnergyDangerColor;
            }

            if (count >= max)
            {
                return EnergyMaxColor;
            }

            return EnergyNormalColor;
        }
    }
}
