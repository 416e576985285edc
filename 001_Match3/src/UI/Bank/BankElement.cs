/*
 * Binds one bank offer slot in the UI. The bank window pushes data into these serialized
 * references: it toggles the badges, switches between the plain value and the promo value pair,
 * swaps the icon from a sprite atlas and rebinds the buy button. Each setter works on its own, so
 * they can be called in any order.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace UI.Bank
{
    public class BankElement : MonoBehaviour
    {
        public TextMeshProUGUI CrosedValue;
        public TextMeshProUGUI NewValue;
        public TextMeshProUGUI Value;
        public GameObject Popular;
        public GameObject BestValue;
        public ButtonComponentProxy Button;
        public Image Icon;
        public SpriteAtlas Atlas;

        public void SetIcon(string id)
        {
            // The sprite is looked up in Atlas by id, and the Image is then resized to that
            // sprite's native size.
            Icon.sprite = Atlas.GetSprite(id);
            Icon.SetNativeSize();
        }

        public void Set(Welrafen.MCMU.GD.BankOfferType offer)
        {
            Popular.SetActive(offer == Welrafen.MCMU.GD.BankOfferType.Popular);
            BestValue.SetActive(offer == Welrafen.MCMU.GD.BankOfferType.BestValue);
        }

        public void SetPromo(bool isPromo)
        {
            // In promo mode the new and crossed values show together and the plain value is
            // hidden; otherwise it is the reverse.
            NewValue.gameObject.SetActive(isPromo);
            CrosedValue.gameObject.SetActive(isPromo);
            Value.gameObject.SetActive(!isPromo);
        }

        public void SetCallback(Action action)
        {
            // Earlier listeners are cleared first, so a reused slot does not also fire the
            // previous offer's callback.
            Button.OnClick.RemoveAllListeners();
            Button.OnClick.AddListener(() =>
                                       {
                                           action?.Invoke();
                                       });
        }
    }
}
