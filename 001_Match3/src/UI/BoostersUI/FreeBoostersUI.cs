/*
 * Shows a notice about a free booster, or about free spoons during the tutorial, closed with one
 * OK button. Each public entry point fills the description and sprite through a private Initialize
 * and returns the window to the caller. Closing runs the tutorial hook when the window was opened
 * for spoons, then the stored callback.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using System;
using TMPro;
using UI.Core.State;
using UnityEngine;

namespace UI.BoostersUI
{
    public class FreeBoostersUI : WindowUIBase
    {
        [SerializeField] private Sprite sprite_spoon;
        [SerializeField] private Sprite sprite_bombAndCross;
        [SerializeField] private Sprite sprite_rainbow;
        [SerializeField] private Sprite sprite_rainbowAndBlast;
        public TextMeshProUGUI Description;
        public UnityEngine.UI.Image img_booster;

        private Action closedCallback;
        /// <summary>
        /// True only after InitializeTutorialSpoons; the booster overload sets it back to false, so
        /// a reused window does not notify the tutorial again.
        /// </summary>
        private bool isTutorialSpoons;

        public WindowUIBase InitializeTutorialSpoons()
        {
            Initialize();
            isTutorialSpoons = true;
            // Uses a fixed localization key and the spoon sprite, with no close callback.
            Initialize("tutorial.free_tricks.spoon.1", sprite_spoon, null);
            return this;
        }

        public WindowUIBase Initialize(StartBoosterType boosterId, Action closedCallback = null)
        {
            Initialize();
            isTutorialSpoons = false;
            
            var boosterTemplate = GameSession.GameData.GetBoosterTemplate(boosterId);
            Sprite sprite = sprite_bombAndCross;
            if (boosterTemplate.BoosterId == StartBoosterType.Rainbow)
                sprite = sprite_rainbow;
            else if (boosterTemplate.BoosterId == StartBoosterType.RainbowAndBlast)
                sprite = sprite_rainbowAndBlast;

            Initialize(boosterTemplate.FreeDesc, sprite, closedCallback);
            return this;
        }

        private void Initialize(string description, Sprite sprite, Action closedCallback)
        {
            Initialize();

            Description.text = LocaleManager.Instance.GetText(description);
            img_booster.sprite = sprite;

            this.closedCallback = closedCallback;
        }

        public override void Close()
        {
            base.Close();
            // The tutorial manager is reached only when an M3Core instance exists; without one the
            // tutorial step is skipped.
            if (isTutorialSpoons && Match3.M3Core.HaveInstance)
                Match3.M3Core.Instance.TutorialManager.OnFreeBoostersWindowClosed();
            closedCallback.CallSafe();            
        }

        public void OnClickOk()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
        }
    }
}
