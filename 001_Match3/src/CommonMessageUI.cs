/*
 * Shows a generic message popup with text, an optional close button and an optional main button.
 * Every close path (close button, backdrop tap and main button) runs the same slide-out, which
 * ends by destroying the window rather than hiding it. Initialize wires callbacks, sets visibility
 * and text, then tweens the panel in from the left with input disabled until it lands.
 */
using Events.UIEvents;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utils;

public class CommonMessageUI : UiBase
{
    [SerializeField] private RectTransform _panelRoot;

    [SerializeField] private GameObject _mainButtonRoot;
    [SerializeField] private ButtonText _mainButton;

    [SerializeField] private ButtonSimple _blackVeil;

    [SerializeField] private GameObject _closeButtonRoot;
    [SerializeField] private ButtonSimple _closeButton;

    [SerializeField] private Text _mainText;

    [SerializeField] private float _tweenDuration = 0.15f;

    public void Initialize(string mainText, bool closeBtnExists, bool mainButtonExists,
        string mainButtonText)
    {
        _closeButton.SetCallback(OnCloseClicked);
        _closeButtonRoot.SetActive(closeBtnExists);
        _blackVeil.SetCallback(OnCloseClicked);
        _mainButtonRoot.SetActive(mainButtonExists);
        // The main button is initialized even when its root is hidden, and its click only closes
        // the popup.
        _mainButton.Initialize(mainButtonText, OnCloseClicked);
        _mainText.text = mainText;
        TweenIn();
    }

    protected override void OnUiEvent(UIEventBase e)
    {
    }

    private void TweenIn()
    {
        SetInteractable(false);

        _blackVeil.image.color = Color.clear;
        // The panel starts one screen width to the left and moves to the centre as the veil fades
        // in alongside it.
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
        SetInteractable(false);
        // Destroy runs as the completion callback, so the object lives until the slide-out ends.
        UIHelper.TweenUIElementPosition(
            _panelRoot,
            new Vector2(Screen.width, 0),
            Holoville.HOTween.EaseType.EaseOutQuad,
            _tweenDuration,
            0f,
            Destroy
        );

        UIHelper.TweenUIElementColor(
            _blackVeil.image,
            Color.clear,
            _tweenDuration,
            0f
        );
    }
}
