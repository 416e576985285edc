/*
 * Suggests a start booster before an expedition level and then opens level selection. TryShow is
 * the entry point. When the context and the player's suggest state allow it and some booster is
 * available, it loads the popup prefab for the active expedition and shows one randomly picked
 * booster; otherwise it opens level selection at once with no booster. On close, OnClosed resets
 * the suggest state and pauses it unless OK was pressed. It then routes the chosen booster through
 * TryOpenSelectLevelWindow, which first offers a purchase when the player holds none of it.
 */
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Expeditions;
using Match3;
using TMPro;
using UI.Core.Popup;
using UI.Core.State;
using UnityEngine;
using UnityEngine.Events;

namespace UI.BoostersUI
{
    public class ExpeditionsBoosterSuggestUI : ExpeditionsPopup
    {
        [SerializeField] private Sprite sprite_bombAndCross;
        [SerializeField] private Sprite sprite_rainbow;
        [SerializeField] private Sprite sprite_rainbowAndBlast;
        public TextMeshProUGUI Header;
        public TextMeshProUGUI Description;
        public UnityEngine.UI.Image img_booster;

        /// <summary>
        /// Set only by OnClickOk and read in OnClosed to tell accepting from any other way of
        /// closing; Initialize clears it so a reused window starts undecided.
        /// </summary>
        private bool isUseClicked;
        StartBoosterTemplate boosterTemplate;

        private Match3ContextBase _context;
		
        public void Initialize(StartBoosterType boosterId, Match3ContextBase context)
        {
            _context = context;
            
            boosterTemplate = GameSession.FSM.State.GetStartBoosterTemplate(boosterId);
            // Same sprite rule as the other booster windows: Rainbow and RainbowAndBlast have
            // their own, any other id uses sprite_bombAndCross.
            Sprite sprite = sprite_bombAndCross;
            if (boosterTemplate.BoosterId == StartBoosterType.Rainbow)
                sprite = sprite_rainbow;
            else if (boosterTemplate.BoosterId == StartBoosterType.RainbowAndBlast)
                sprite = sprite_rainbowAndBlast;

            ItemTemplate item = GameSession.GameData.GetItemTemplate(boosterTemplate.ItemId);

            // The booster's Suggest key becomes the description and its item name the header; both
            // are resolved through LocaleManager in the private Initialize.
            Initialize(context.GetActiveContentModel<ExpeditionModel>(), boosterTemplate.Suggest, item.Name, sprite);
            isUseClicked = false;
        }

        private void Initialize(ExpeditionModel model, string description, string header, Sprite sprite)
        {
            Description.text = LocaleManager.Instance.GetText(description);
            Header.text = LocaleManager.Instance.GetText(header);
            img_booster.sprite = sprite;
            base.Initialize(model);
        }
        
        public void OnClickOk()
        {
            GameSession.FSM.State.PlayButtonSound();
            isUseClicked = true;
            Close();
        }

        private static void TryOpenSelectLevelWindow(GameSession gameSession, Match3ContextBase context, StartBoosterType booster)
        {
            // Starts true so StartBoosterType.None skips the item check and goes straight to level
            // selection.
            bool hasFreeBooster = true;
            StartBoosterTemplate boosterTemplate = null;
            if (booster != StartBoosterType.None)
            {
                boosterTemplate = gameSession.FSM.State.GetStartBoosterTemplate(booster);
                // Counts the booster item including transient items, with the context's
                // CanUseFreeBoosters passed along; any count above zero lets the player proceed
                // without buying.
                hasFreeBooster = gameSession.PlayerProgress.Items.GetItemCountWithTransient(boosterTemplate.ItemId,
                    context.CanUseFreeBoosters) > 0;
            }

            if (hasFreeBooster)
            {
                OpenSelectLevelWindow(context, booster);
                return;
            }

            // No booster in stock: the buy popup opens with a callback that opens level selection
            // with the same booster.
            context.OpenBuyBoosterPopup(boosterTemplate, () => OpenSelectLevelWindow(context, booster));
        }

        private static void OpenSelectLevelWindow(Match3ContextBase context, StartBoosterType booster)
        {
            var (fromLevelIndex, toLevelIndex) = context.GetLevelIndicesForSelectLevelUI(false);
			// The booster is preselected through boosterToSelect, while the event's own booster
			// argument stays None.
			UIEventManager.OnEvent(new OpenSelectLevelEvent(true, context, StartBoosterType.None, boosterToSelect: booster).TrySetLevels(toLevelIndex, fromLevelIndex));
        }
        protected override void OnClosed()
        {
            base.OnClosed();
            // Reset runs on every close; Pause is added only when OK was not pressed, so declining
            // leaves the suggest state paused as well as reset.
            GameSession.PlayerProgress.StartBoosterSuggest.Reset(GameSession.PlayerProgress);
            StartBoosterType booster = StartBoosterType.None;
            if (isUseClicked)
                booster = boosterTemplate.BoosterId;
            else
                GameSession.PlayerProgress.StartBoosterSuggest.Pause(GameSession.PlayerProgress);

            TryOpenSelectLevelWindow(GameSession, _context, booster);
        }

        public static void TryShow(GameSession gameSession, Match3ContextBase context)
        {
            if (context.CanSuggestBoosters && gameSession.PlayerProgress.StartBoosterSuggest.CanShow(context.GetLivesState().LivesState))
            {
                var boosters = StartBoostersInfo.GetSuggestAvailableBoosters(gameSession, context.CanShowBoostersTutorial);
                if (boosters.Count > 0)
                {
                    ExpeditionModel model = context.GetActiveContentModel<ExpeditionModel>();
                    // The prefab path is built from the active expedition's TemplateID, so each
                    // expedition supplies its own PREF_UI_ExpeditionsBoosterSuggestUI prefab.
                    UiManager.CreateUI<ExpeditionsBoosterSuggestUI>(gameSession, Utils.UIPath.FromPath<ExpeditionsBoosterSuggestUI>("Assets/Events/Expedition/" + model.TemplateID + "/Prefabs/UI/PREF_UI_ExpeditionsBoosterSuggestUI.prefab"), (ui) =>
                    {
                        // UnityRandomElement picks one booster from the list, which is non-empty
                        // on this branch.
                        ui.Initialize(boosters.UnityRandomElement(), context);
                        ui.ShowWindow();
                    });
                }
                else
                    OpenSelectLevelWindow(context, StartBoosterType.None);
            }
            else
                OpenSelectLevelWindow(context, StartBoosterType.None);
        }
    }

}
