/*
 * Shows a purchase popup for one trick. Initialize fills the title, icon and description from the
 * item and shop offer templates, wires both close targets, prepares the buy button and slides the
 * panel in. Pressing buy checks the offer's preconditions: when items are short it opens the bank
 * window and leaves this popup open, otherwise it executes the purchase command and runs the same
 * slide-out close. Clicks are blocked during both tweens, and the closing tween hides the window
 * and then invokes the optional callback saved by Initialize.
 */
using System;
using System.Linq;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using UI.Bank;
using UI.Bank.BankUI;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utils;

public class BuyTrickUI : UiBase
{
    [SerializeField] private RectTransform _panelRoot;
    [SerializeField] private ButtonSimple _closeBtn;
    [SerializeField] private ButtonSimple _blackVeil;
    [SerializeField] private Text _title;
    [SerializeField] private Image _icon;
    [SerializeField] private Text _description;
    [SerializeField] private ButtonIconText _buyBtn;
    [SerializeField] private GameObject _discount;

    [SerializeField] private float _tweenDuration = 0.15f;

    /// <summary>
    /// Stored by Initialize and invoked through CallSafe once the close tween finishes.
    /// </summary>
    private Action _closedCallback;

    public void Initialize(TrickTemplate trickTemplate, Action closedCallback = null)
    {
        _closedCallback = closedCallback;
        ItemTemplate itemTemplate = GameSession.GameData.GetItemTemplate(trickTemplate.ItemId);
        _title.text = itemTemplate.Name;
        _icon.sprite = Utils.ResourcesHelper.LoadIcon(itemTemplate.Icon);

        ShopOfferTemplate shopOfferTemplate = GameSession.GameData.GetShopOfferTemplate(trickTemplate.ShopOfferId);

        // The leading newline pushes the description one line below the top of its text box.
        _description.text = Environment.NewLine + trickTemplate.Description;
        // The object is destroyed rather than deactivated, so the discount badge is gone from this
        // instance for good.
        UnityEngine.Object.Destroy(_discount.gameObject);

        _closeBtn.SetCallback(OnCloseClicked);
        // Tapping the dimmed backdrop closes the popup the same way as the close button.
        _blackVeil.SetCallback(OnCloseClicked);

        InitializeBuyButton(shopOfferTemplate);

        TweenIn();
    }

    protected override void OnUiEvent(UIEventBase e)
    {
    }

    private void TweenIn()
    {
        // Input stays off until the slide-in tween completes, so buttons cannot fire
        // mid-animation.
        SetInteractable(false);

        _blackVeil.image.color = Color.clear;
        // The panel starts one screen width to the left and slides to the centre, while the veil
        // fades from clear to the shared veil colour over the same duration.
        _panelRoot.anchoredPosition = new Vector2(-Screen.width, 0);

        UIHelper.TweenUIElementPosition(
            _panelRoot,
            Vector2.zero,
            Holoville.HOTween.EaseType.Linear,
            _tweenDuration,
            0f,
            () => SetInteractable(true)
        );

        UIHelper.TweenUIElementColor(
            _blackVeil.image,
            Constants.BlackVeilColor,
            _tweenDuration,
            0f
        );
    }

    private void OnCloseClicked()
    {
        // The panel slides out to the right, the side opposite its entry, while the veil fades
        // back to clear.
        SetInteractable(false);
        UIHelper.TweenUIElementPosition(
            _panelRoot,
            new Vector2(Screen.width, 0),
            Holoville.HOTween.EaseType.EaseOutQuad,
            _tweenDuration,
            0f,
            () =>
            {
                // Hide runs before the callback, so the callback sees the window already hidden.
                Hide();
                _closedCallback.CallSafe();
            }
        );

        UIHelper.TweenUIElementColor(
            _blackVeil.image,
            Color.clear,
            _tweenDuration,
            0f
        );
    }

    private void InitializeBuyButton(ShopOfferTemplate offerTemplate)
    {
        // The label is this text with the price count appended and no separator, so a price of 50
        // gives "BuyFor50"; the icon comes from the item template of the price currency.
        string buttonText = "BuyFor";

        var price = offerTemplate.Price;
        ItemTemplate itemTemplate = GameSession.GameData.GetItemTemplate(offerTemplate.Price.ItemId);
        buttonText += price.Count;
        _buyBtn.Initialize(buttonText, itemTemplate.Icon, () =>
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click));
            TryBuyTrick(offerTemplate);
        });
    }

    private void TryBuyTrick(ShopOfferTemplate offerTemplate)
    {
        BuyShopOfferCommand buyShopOfferCommand = new BuyShopOfferCommand(GameSession, offerTemplate.Id, "buy_trick");
        var check = buyShopOfferCommand.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress);
        // Any NotEnoughItems result sends the player to the bank instead; other results fall
        // through to Execute.
        if (check.Any(r => r == RequirementCheckResult.NotEnoughItems))
        {

            BankUI ui = UiManager.GetOrCreateUi<BankUI>(GameSession);
            // The bank gets a fixed one-element model with value 100 and the best-value type, not
            // the store catalogue.
            ui.Initialize(new BankModel { Elements = new System.Collections.Generic.List<BankElementModel> { new BankElementModel { Value = 100, OfferType = BankOfferType.BestValue, IsPromo = false } } });
            ui.ShowWindow();
            return;
        }
        GameSession.CommandProcessor.Execute(buyShopOfferCommand);
        // After a purchase the popup closes with its normal animation and callback.
        OnCloseClicked();
    }
}
