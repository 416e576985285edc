/*
 * Victory popup: Initialize sets fixed texts, fills the reward panel, routes OK, close and veil
 * clicks to the same TweenOut, then slides the panel in from the left while the veil fades in.
 * TweenOut blocks input, slides the panel out to the right and clears the veil; when the slide
 * ends, OnClose destroys the window and raises WinUIClosedEvent.
 */
using Events.UIEvents;
using Events.UIEvents.Match3;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utils;

public class WinUI : UiBase
{
  [SerializeField]
  private RectTransform _panelRoot;

  [SerializeField]
  private ButtonSimple _closeBtn;

  [SerializeField]
  private ButtonSimple _blackVeil;

  [SerializeField]
  private Text _title;

  [SerializeField]
  private Text _mainTextTitile;

  [SerializeField]
  private Text _mainText;
  
  [SerializeField]
  private Text _rewardTitle;

  [SerializeField]
  private ButtonText _okBtn;

  [SerializeField]
  private WinItemPanel _itemPanel;

  [SerializeField]
  private float _tweenDuration = 0.15f;

  public void Initialize()
  {
    _title.text = "Win";
    _mainTextTitile.text = "Congratulations";
    _mainText.text = "AllTasksComplete";
    _rewardTitle.text = "Reward";

    _itemPanel.Initialize(GameSession);
    
    _okBtn.Initialize("OK", TweenOut);
    
    _closeBtn.SetCallback(TweenOut);
    _blackVeil.SetCallback(TweenOut);

    TweenIn();
  }

  protected override void OnUiEvent(UIEventBase e)
  {
  }
  
  private void TweenIn()
  {
    // Clicks are ignored until the slide-in finishes and its callback turns input back on.
    SetInteractable(false);

    _blackVeil.image.color = Color.clear;
    _panelRoot.anchoredPosition = new Vector2(-Screen.width, 0);

    UIHelper.TweenUIElementPosition(_panelRoot, Vector2.zero, Holoville.HOTween.EaseType.Linear,
      0.15f, 0, () =>
      {
        SetInteractable(true);
      });

    UIHelper.TweenUIElementColor(_blackVeil.image, Constants.BlackVeilColor, 0.15f, 0);
  }

  private void TweenOut()
  {
    // Turning input off first stops a second click from starting another close while the first
    // runs.
    SetInteractable(false);

    UIHelper.TweenUIElementPosition(_panelRoot, new Vector2(Screen.width, 0),
      Holoville.HOTween.EaseType.EaseOutQuad, 0.15f, 0, OnClose);

    UIHelper.TweenUIElementColor(_blackVeil.image, Color.clear, 0.15f, 0);
  }
  
  private void OnClose()
  {
    // Runs only as the slide-out completion callback, so the closed event fires after the
    // animation.
    Destroy();
    UIEventManager.OnEventAction(new WinUIClosedEvent());
  }
}
