/*
 * Sets one reward slot's image to the sprite ResourcesHelper loads for the icon name.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class WinItemSlot : MonoBehaviour
{
  [SerializeField]
  private Image _icon;
  
  public void Initialize(string icon)
  {
    _icon.sprite = ResourcesHelper.LoadIcon(icon);
  }
}
