/*
 * Builds the reward list for the win popup from a hidden template slot, cloning under the
 * template's parent like the pre-defeat panel. Initialize clears earlier clones, hides the
 * template and adds one slot with the fixed icon "material_1".
 */
using UnityEngine;

public class WinItemPanel : MonoBehaviour
{
  [SerializeField]
  private WinItemSlot _commonSlotTemplate;
  
  public void Initialize(GameSession gameSession)
  {
    Reset();
    _commonSlotTemplate.gameObject.SetActive(false);
    PopulateList(gameSession);
  }

  private void PopulateList(GameSession gameSession)
  {
    var icon = "material_1";
    
    CreateSlot(icon);
  }
  
  private GameObject CreateSlot(string icon)
  {
    var instance = GameObject.Instantiate(_commonSlotTemplate.gameObject);
    instance.gameObject.SetActive(true);
    instance.transform.SetParent(_commonSlotTemplate.transform.parent);
    instance.transform.localScale = Vector3.one;
    instance.GetComponent<WinItemSlot>().Initialize(icon);

    return instance;
  }

  public void Reset()
  {
    var parent = _commonSlotTemplate.transform.parent;

    // The template is skipped so it can be cloned again on the next Initialize.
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
