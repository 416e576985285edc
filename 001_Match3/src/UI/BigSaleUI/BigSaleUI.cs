/*
 * Big sale window. It writes the pack amounts as x-prefixed counts, fills a localized hours text
 * for lives and starts a countdown from the model's timer.
 */
using System;
using TMPro;
using UI.Common.Timer;
using UnityEngine;

namespace UI.BigSaleUI
{
    public class BigSaleUI : WindowUIBase
    {
        [SerializeField] private Packs _packs;
        public TimerComponentProxy Timer;

        public void Initialize(BigSaleUIModel model)
        {
            _packs.CrystalsText.text = $"x{model.CrystalsCount}";
            _packs.SpoonsText.text = $"x{model.SpoonsCount}";
            _packs.LivesText.text = Welrafen.MCMU.Managers.LocaleManager.LocaleManager.Instance.GetText("popup.offer.hours", model.LivesHours.ToString());
            // The float timer is truncated by the long cast, so 59.9 counts down from 59.
            Timer.Countdown((long)model.Timer);
        }
    }

    [Serializable]
    public class Packs
    {
        public TextMeshProUGUI CrystalsText;
        public TextMeshProUGUI SpoonsText;
        public TextMeshProUGUI LivesText;
    }

    [Serializable]
    public class BigSaleUIModel
    {
        public int CrystalsCount;
        public int SpoonsCount;
        public int LivesHours;
        public float Timer;
    }
}
