/*
 * Button for one energy offer; for example, Count 3 shows "+3". It copies model.OnBuy at
 * Initialize, so a callback assigned later is never invoked by taps.
 */
using System;
using TMPro;
using Sirenix.OdinInspector;
using UI;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.EnergyBank
{
    public class EnergyBankElementView : MonoBehaviour
    {
        public TextMeshProUGUI Count;
        public TextMeshProUGUI Price;

        Action _onClick;

        public void Initialize(EnergyBankElementModel model)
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
