/*
 * Shows a pre-level popup that suggests one randomly chosen start booster, then sends the player
 * on to the level-select window however the popup closes. TryShow is the entry point. If the
 * context and the player's suggest state allow it and at least one booster qualifies, it creates
 * the window and calls Initialize; otherwise it opens level select with no booster. Closing always
 * resets the suggest state, also pauses it when the player dismissed instead of pressing OK, and
 * passes the chosen booster or None to TryOpenSelectLevelWindow. That method opens level select
 * directly when the booster is owned, and otherwise shows a buy popup whose callback opens level
 * select.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Analytics;
using Analytics.Events;
using Events.UIEvents;
using Events.UIEvents.Town;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Weldavo.Core.Extensions;
using System.Collections.Generic;
using JetBrains.Annotations;
using UI.Bank.BundleBankUI;
using UI.ExitLevelUI;

namespace UI.BoostersUI
{
    public class BoosterSuggestUI : WindowUIBase
    {
        public ButtonComponentProxy Header;
        public TMPro.TextMeshProUGUI Description;
        public Image img_booster;

        [SerializeField] private Sprite sprite_bombAndCross;
        [SerializeField] private Sprite sprite_rainbow;
        [SerializeField] private Sprite sprite_rainbowAndBlast;

        /// <summary>
        /// Set only by OnClickOk, and read in OnClosed to tell an accepted suggestion from a
        /// dismissal. Initialize clears it because the window object can be reused for a later
        /// showing.
        /// </summary>
        private bool isUseClicked = false;

        /// <summary>
        /// Template of the suggested booster, kept from Initialize so OnClosed can read its
        /// BoosterId.
        /// </summary>
        private StartBoosterTemplate boosterTemplate;

        private Match3ContextBase _context;

        public WindowUIBase Initialize(StartBoosterType boosterId, Match3ContextBase context)
        {
            base.Initialize();

            _context = context;

            boosterTemplate = GameSession.FSM.State.GetStartBoosterTemplate(boosterId);

            // Any booster type other than Rainbow and RainbowAndBlast falls back to the
            // bomb-and-cross sprite.
            Sprite sprite = sprite_bombAndCross;
            if (boosterTemplate.BoosterId == StartBoosterType.Rainbow)
            {
                sprite = sprite_rainbow;
            }
            else if (boosterTemplate.BoosterId == StartBoosterType.RainbowAndBlast)
            {
                sprite = sprite_rainbowAndBlast;
            }

            // The header comes from the booster item's Name and the body from the template's
            // Suggest key; the private overload localizes both.
            ItemTemplate boosterItemTemplate = GameSession.GameData.GetItemTemplate(boosterTemplate.ItemId);
            Initialize(boosterTemplate.Suggest, boosterItemTemplate.Name, sprite);

            isUseClicked = false;

            return this;
        }

        /// <summary>
        /// Both strings are locale keys, resolved here through LocaleManager before they reach the
        /// text fields.
        /// </summary>
        private void Initialize(string description, string header, Sprite sprite)
        {
            base.Initialize();
            Description.text = LocaleManager.Instance.GetText(description);
            Header.text = LocaleManager.Instance.GetText(header);
            img_booster.sprite = sprite;
        }

        [UsedImplicitly]
        public void OnClickOk()
        {
            GameSession.FSM.State.PlayButtonSound();
            isUseClicked = true;
            Close();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // Reset runs on every close and Pause is added only on dismissal, so declining a
            // suggestion applies both calls in that order.
            GameSession.PlayerProgress.StartBoosterSuggest.Reset(GameSession.PlayerProgress);

            StartBoosterType selectedStartBoosterType = StartBoosterType.None;

            if (isUseClicked)
            {
                selectedStartBoosterType = boosterTemplate.BoosterId;
            }
            else
            {
                GameSession.PlayerProgress.StartBoosterSuggest.Pause(GameSession.PlayerProgress);
            }

            TryOpenSelectLevelWindow(GameSession, _context, selectedStartBoosterType);
        }

        public static void TryShow(GameSession gameSession, Match3ContextBase context)
        {
            // Both gates must pass: the context must allow suggestions, and the stored suggest
            // state must accept the current lives state. Failing either skips the popup and goes
            // straight to level select with no booster.
            if (context.CanSuggestBoosters && gameSession.PlayerProgress.StartBoosterSuggest.CanShow(context.GetLivesState().LivesState))
            {
                List<StartBoosterType> availableBoosters = StartBoostersInfo.GetSuggestAvailableBoosters(gameSession, context.CanShowBoostersTutorial);
                if (availableBoosters.Count > 0)
                {
                    BoosterSuggestUI windowUI = UiManager.GetOrCreateUi<BoosterSuggestUI>(gameSession);
                    // One booster is picked from the eligible list with UnityRandomElement, so the
                    // same level can suggest different boosters on different restarts.
                    var boosterType = availableBoosters.UnityRandomElement();
                    windowUI.Initialize(boosterType, context).ShowWindow();
                    windowUI.SetPhysicalClosable(true);
                }
                else
                    OpenSelectLevelWindow(context, StartBoosterType.None);
            }
            else
                OpenSelectLevelWindow(context, StartBoosterType.None);
        }

        private static void TryOpenSelectLevelWindow(GameSession gameSession, Match3ContextBase context, StartBoosterType booster)
        {
            // Starts true so that a None booster skips the inventory check and goes straight to
            // level select.
            bool hasBooster = true;
            StartBoosterTemplate boosterTemplate = null;
            if (booster != StartBoosterType.None)
            {
                boosterTemplate = gameSession.FSM.State.GetStartBoosterTemplate(booster);
                // The count includes transient items, and free boosters when the context allows
                // them. For example, zero owned makes hasBooster false and routes to the buy
                // popup.
                hasBooster = gameSession.PlayerProgress.Items.GetItemCountWithTransient(boosterTemplate.ItemId, context.CanUseFreeBoosters) > 0;
            }
            
            if (hasBooster)
            {
                OpenSelectLevelWindow(context, booster);
            }
            else
            {
                // The callback passed here opens level select with the same booster once the buy
                // popup calls it.
                context.OpenBuyBoosterPopup(boosterTemplate, () => OpenSelectLevelWindow(context, booster));
            }
        }

        private static void OpenSelectLevelWindow(Match3ContextBase context, StartBoosterType booster)
        {
            // The tuple holds the town first and the level second, while TrySetLevels takes them
            // the other way round, level first.
            var levelIndices = context.GetLevelIndicesForSelectLevelUI(false);
            int lastAvailableTown = levelIndices.Item1;
            int lastAvailableLevel = levelIndices.Item2;

            // The booster picked in the suggestion flow goes in the constructor's last argument.
            OpenSelectLevelEvent selectLevelEvent = new OpenSelectLevelEvent(true, context, StartBoosterType.None, false, booster);
            selectLevelEvent.TrySetLevels(lastAvailableLevel, lastAvailableTown);

            UIEventManager.OnEvent(selectLevelEvent);
        }
    }
}
