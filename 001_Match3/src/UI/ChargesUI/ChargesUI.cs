/*
 * Window listing the player's pending charges from Charger. Each reward type has a slot that is
 * shown only when its amount is above zero, with a plus-prefixed text. The receive button claims
 * the charges and closes the window. The dark-veil and cancel handlers are overridden with empty
 * bodies, so those two paths do not close it.
 */
using System;
using static Charger;
using TMPro;
using UI.Widgets.Lives;
using UnityEngine;

namespace UI.ChargesUI
{
    public class ChargesUI : WindowUIBase
    {
        [SerializeField] private GameObject slot_ruby;
        [SerializeField] private TextMeshProUGUI text_ruby;

        [SerializeField] private GameObject slot_spoon;
        [SerializeField] private TextMeshProUGUI text_spoon;

        [SerializeField] private GameObject slot_lives;
        [SerializeField] private TextMeshProUGUI text_lives;

        [SerializeField] private GameObject slot_unlimLives;
        [SerializeField] private TextMeshProUGUI text_unlimLives;

        [SerializeField] private GameObject slot_bombAndCross;
        [SerializeField] private TextMeshProUGUI text_bombAndCross;

        [SerializeField] private GameObject slot_rainbow;
        [SerializeField] private TextMeshProUGUI text_rainbow;

        [SerializeField] private GameObject slot_rainbowAndBlast;
        [SerializeField] private TextMeshProUGUI text_rainbowAndBlast;

        /// <summary>
        /// The base initialization runs first; the actual charges are then read once, and every
        /// slot is set from that one result.
        /// </summary>
        public WindowUIBase Initialize()
        {
            base.Initialize();
            var charges = GameSession.PlayerProgress.Charger.GetActualCharges();
            var rubies = charges.GetRubiesCount();
            var spoons = charges.GetSpoonsCount();
            var lives = charges.GetLivesCount();
            var unlimLivesSeconds = charges.GetUnlimLivesSeconds();
            var bombAndCrossCount = charges.GetBombAndCrossCount();
            var rainbowCount = charges.GetRainbowCount();
            var rainblastCount = charges.GetRainbowAndBlastCount();
            
            slot_ruby.SetActive(rubies > 0);
            // Text is written even for hidden slots, so zero rubies puts +0 on an inactive slot.
            text_ruby.text = $"+{rubies}";
            
            slot_spoon.SetActive(spoons > 0);
            text_spoon.text = $"+{spoons}";
            
            slot_lives.SetActive(lives > 0);
            text_lives.text = $"+{lives}";
            
            slot_unlimLives.SetActive(unlimLivesSeconds > 0);
            // Unlimited lives come in seconds and are converted to ticks for LivesTimer.GetText;
            // 3600 seconds become 36,000,000,000 ticks.
            text_unlimLives.text = "+" + LivesTimer.GetText(TimeSpan.FromSeconds(unlimLivesSeconds).Ticks);
            
            slot_bombAndCross.SetActive(bombAndCrossCount > 0);
            text_bombAndCross.text = $"+{bombAndCrossCount}";
            
            slot_rainbow.SetActive(rainbowCount > 0);
            text_rainbow.text = $"+{rainbowCount}";
            
            slot_rainbowAndBlast.SetActive(rainblastCount > 0);
            text_rainbowAndBlast.text = $"+{rainblastCount}";
            return this;
        }
        
        [UICallback]
        public void OnReceiveClick()
        {
            // The charges are claimed before the window closes.
            GameSession.PlayerProgress.Charger.ClaimCharges(GameSession);
            Close();
        }

        /// <summary>
        /// Left empty, so a tap on the dark veil does nothing in this window.
        /// </summary>
        public override void OnDarkVeilClicked()
        {
        }

        public override void OnCancelClick()
        {
        }
    }
}
