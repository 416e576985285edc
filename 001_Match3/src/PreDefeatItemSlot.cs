/*
 * Shows one offer slot: sets its label, loads its sprite by icon name through ResourcesHelper, and
 * shows or hides the sale marker.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

public class PreDefeatItemSlot : MonoBehaviour
{
  [SerializeField]
  private Text _text;
  [SerializeField]
  private Image _icon;
  [SerializeField]
  private GameObject _sale;
  
  public void Initialize(string text, string icon, bool sale)
  {
    _text.text = text;
    _icon.sprite = ResourcesHelper.LoadIcon(icon);
    _sale.gameObject.SetActive(sale);
  }
}
