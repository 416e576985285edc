/*
 * Button for one dynamite offer; for example, Count 5 shows "+5". It copies model.OnBuy during
 * Initialize, so OnBuy must already be assigned for taps to act.
 */
using System;
using TMPro;
using Sirenix.OdinInspector;
using UI;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.EnergyBank
{
    public class DynamiteBankElementView : MonoBehaviour
    {
        public TextMeshProUGUI Count;
        public TextMeshProUGUI Price;

        Action _onClick;

        public void Initialize(DynamiteBankElementModel model)
        {
            Count.text = $"+{model.Count}";
            Price.text = model.Price.ToString();
            _onClick = model.OnBuy;
        }

        [UIAction]
        public void OnClick()
        {
            _onClick?.Invoke();
        }
    }
}
