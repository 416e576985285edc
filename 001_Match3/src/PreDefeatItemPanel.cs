/*
 * Fills a UI list with at most one offer slot chosen by the defeat reason, cloning a hidden
 * template slot under the template's own parent. Initialize clears earlier clones, hides the
 * template, then adds a slot for NO_MORE_TURNS or BOMB_EXPLODE; any other reason leaves the list
 * empty. Each slot gets a "+5" label with a fixed suffix and a fixed icon name, not values read
 * from the game session.
 */
using UnityEngine;

public class PreDefeatItemPanel : MonoBehaviour
{
  [SerializeField]
  private PreDefeatItemSlot _commonSlotTemplate;
  
  public void Initialize(Match3.DefeatReason reason, GameSession gameSession)
  {
    // Clearing first keeps repeated Initialize calls from stacking slots.
    Reset();
    
    _commonSlotTemplate.gameObject.SetActive(false);
    
    PopulateList(reason, gameSession);
  }

  private void PopulateList(Match3.DefeatReason reason, GameSession gameSession)
  {
    if (reason == Match3.DefeatReason.NO_MORE_TURNS)
    {
      CreateSlotExtraMoves(gameSession);
    }
    else if (reason == Match3.DefeatReason.BOMB_EXPLODE)
    {
      CreateSlotExtraBombTicks(gameSession);
    }
  }

  private void CreateSlotExtraMoves(GameSession gameSession)
  {
    var text = "+" + 5 + "Turns";
    var icon = "extraTurnsIcon";
    CreateSlot(text, icon);
  }
  
  private void CreateSlotExtraBombTicks(GameSession gameSession)
  {
    var text = "+" + 5 + "ToBombTicks";
    var icon = "extraBombTicksIcon";
    CreateSlot(text, icon);
  }
  
  private GameObject CreateSlot(string text, string icon)
  {
    // The template was deactivated in Initialize, so the clone starts inactive and must be
    // switched on.
    var instance = GameObject.Instantiate(_commonSlotTemplate.gameObject);
    instance.gameObject.SetActive(true);
    instance.transform.SetParent(_commonSlotTemplate.transform.parent);
    // Reparenting can change the clone's local scale, so it is reset to match the template.
    instance.transform.localScale = Vector3.one;
    instance.GetComponent<PreDefeatItemSlot>().Initialize(text, icon, false);

    return instance;
  }

  public void Reset()
  {
    var parent = _commonSlotTemplate.transform.parent;

    // The template is skipped so it survives for the next Initialize; Unity defers Destroy to the
    // end of the frame, so removing children during this loop does not disturb it.
    foreach (Transform child in parent)
    {
      if (child == _commonSlotTemplate.transform)
      {
        continue;
      }
      Destroy(child.gameObject);
    }
  }
}
