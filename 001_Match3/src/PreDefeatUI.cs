/*
 * Defeat popup for a match-3 level that offers to continue by paying for extra turns or extra bomb
 * ticks, depending on why the level was lost. Initialize fills texts from the reason and the first
 * level task, builds the item panel and the buy and OK buttons, wires close and veil clicks, then
 * slides the panel in from the left. Closing slides it out to the right and fades the veil; a
 * cancel then hides the window and raises CancelBuyExtraMovesEvent. A purchase runs a command
 * through GameSession's command processor, closes, and tells the match-3 core to add 5 turns or 5
 * bomb ticks.
 */
using System.Linq;
using Events.UIEvents;
using Events.UIEvents.Match3;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utils;

public class PreDefeatUI : UiBase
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
  private Image _taskIcon;

  [SerializeField]
  private GameObject _buyBtnRoot;
  
  [SerializeField]
  private GameObject _okBtnRoot;

  [SerializeField]
  private ButtonText _okBtn;

  [SerializeField]
  private ButtonIconText _buyBtn;

  [SerializeField]
  private PreDefeatItemPanel _itemPanel;

  /// <summary>
  /// Count of earlier continues; it sets the extra-turns price and is passed to the purchase
  /// command.
  /// </summary>
  private int _alreadyContinuedTimes;

  [SerializeField]
  private float _tweenDuration = 0.15f;

  public void Initialize(Match3.DefeatReason reason, int alreadyContinuedTimes)
  {
    Debug.Log("obsolete");
    
    // Stored before InitializeBuyButton, which reads it to price the extra turns.
    _alreadyContinuedTimes = alreadyContinuedTimes;

    _title.text = "Defeat";
    _mainTextTitile.text = GetMainTextTitle(reason);
    // Only task index 0 supplies the defeat progress text.
    _mainText.text = 
      Match3.M3Core.Instance.LevelTasksProgress.GetTask(0).GetTaskProgressTextOnDefeat();

    _itemPanel.Initialize(reason, GameSession);

    InitializeBuyButton(reason);

    InitializeOkButton(reason);

    _closeBtn.SetCallback(() =>
    {
      StartClosing(HideByCancel);
    });

    _blackVeil.SetCallback(() =>
    {
      StartClosing(HideByCancel);
    });

    TweenIn();
  }

  private string GetMainTextTitle(Match3.DefeatReason reason)
  {
    // Every reason other than BOMB_EXPLODE, NO_AVAILABLE_MOVES included, gets the no-more-turns
    // title.
    return reason == Match3.DefeatReason.BOMB_EXPLODE ? "BombsExploded" : "NoMoreTurns"; 
  }

  protected override void OnUiEvent(UIEventBase e)
  {
  }

  private void TweenIn()
  {
    // Input stays off until the slide-in callback, so clicks during the animation are ignored.
    SetInteractable(false);

    _blackVeil.image.color = Color.clear;
    // Starts one screen width to the left; the tween brings it to the centre at zero.
    _panelRoot.anchoredPosition = new Vector2(-Screen.width, 0);

    UIHelper.TweenUIElementPosition(_panelRoot, Vector2.zero, Holoville.HOTween.EaseType.Linear,
      0.15f, 0, () =>
      {
        SetInteractable(true);
      });

    UIHelper.TweenUIElementColor(_blackVeil.image, Constants.BlackVeilColor, 0.15f, 0);
  }

  /// <summary>
  /// onComplete runs when the slide-out ends, so hiding and any cancel event wait for the
  /// animation.
  /// </summary>
  private void StartClosing(System.Action onComplete)
  {
    SetInteractable(false);

    UIHelper.TweenUIElementPosition(_panelRoot, new Vector2(Screen.width, 0),
      Holoville.HOTween.EaseType.EaseOutQuad, 0.15f, 0, onComplete);

    UIHelper.TweenUIElementColor(_blackVeil.image, Color.clear, 0.15f, 0);
  }

  private void HideByCancel()
  {
    Hide();
    UIEventManager.OnEventAction(new CancelBuyExtraMovesEvent());
  }

  /// <summary>
  /// NO_AVAILABLE_MOVES hides the buy button; for the other two reasons the label is "Continue"
  /// with the price count appended, e.g. a count of 3 gives "Continue3", shown with the price
  /// item's icon.
  /// </summary>
  private void InitializeBuyButton(Match3.DefeatReason reason)
  {
    if (reason == Match3.DefeatReason.NO_AVAILABLE_MOVES)
    {
      _buyBtnRoot.gameObject.SetActive(false);
    }
    else if(reason == Match3.DefeatReason.NO_MORE_TURNS)
    {
      var text = "Continue";
      var price = PriceHelper.GetBuyExtraTurnsPrice(
        GameSession.GameData, _alreadyContinuedTimes);
      
      text += price.Count;

      var itemTemplate = GameSession.GameData.GetItemTemplate(price.ItemId);
      
      _buyBtn.Initialize(text, itemTemplate.Icon, TryBuyExtraMoves);
    }
    else if(reason == Match3.DefeatReason.BOMB_EXPLODE)
    {
      var text = "Continue";
      var price = PriceHelper.GetBuyExtraBombTicksPrice(
        GameSession.GameData);
      
      text += price.Count;

      var itemTemplate = GameSession.GameData.GetItemTemplate(price.ItemId);
      
      _buyBtn.Initialize(text, itemTemplate.Icon, TryBuyExtraBombTicks);
    }
  }

  /// <summary>
  /// The OK button is shown only for NO_AVAILABLE_MOVES, where it closes the same way as a cancel.
  /// </summary>
  private void InitializeOkButton(Match3.DefeatReason reason)
  {
    if (reason == Match3.DefeatReason.NO_AVAILABLE_MOVES)
    {
      _okBtn.Initialize("OK", () =>
      {
        StartClosing(HideByCancel);
      });
    }
    else
    {
      _okBtnRoot.gameObject.SetActive(false);
    }
  }
  
  private void TryBuyExtraMoves()
  {
    var command = new BuyExtraTurnsCommand(GameSession, _alreadyContinuedTimes, "pre_defeat");
    
    // When the precondition check reports NotEnoughItems, price.Count of the price item is applied
    // through SetDelta and the popup stays open; otherwise the command runs.
    if (command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress).Any(r =>
      r == RequirementCheckResult.NotEnoughItems))
    {
      var price = PriceHelper.GetBuyExtraTurnsPrice(
        GameSession.GameData, _alreadyContinuedTimes);
      
      GameSession.PlayerProgress.Items.SetDelta(price.ItemId, price.Count);
    }
    else
    {
      GameSession.CommandProcessor.Execute(command);
      StartClosing(Hide);
      // The price is computed with the same continue count as the command, so it matches the
      // amount charged.
      Match3.M3Core.Instance.TurnsManager.OnBuyExtraTurns(5, PriceHelper.GetBuyExtraTurnsPrice(GameSession.GameData, _alreadyContinuedTimes).Count);
      Match3.M3Core.Instance.OnGridStableManagers.OnGridStable();
    }
  }
  
  private void TryBuyExtraBombTicks()
  {
    // Unlike extra turns, the bomb-tick price does not depend on how often the player has
    // continued.
    var command = new BuyExtraBombTicksCommand();
    
    if (command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress).Any(r =>
      r == RequirementCheckResult.NotEnoughItems))
    {
      var price = PriceHelper.GetBuyExtraBombTicksPrice(
        GameSession.GameData);
      
      GameSession.PlayerProgress.Items.SetDelta(price.ItemId, price.Count);
    }
    else
    {
      GameSession.CommandProcessor.Execute(command);
      StartClosing(Hide);
      Match3.M3Core.Instance.TimeBombManager.OnBuyExtraBombTicks(5);
    }
  }
}
