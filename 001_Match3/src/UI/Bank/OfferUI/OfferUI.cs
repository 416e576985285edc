/*
 * Offer window built on the bank base. Initialize(OfferModel) stores the bank model and sets the
 * background, then calls the base Initialize, which fills the slots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Bank.OfferUI
{
    public class OfferUI : BankUIBase
    {
        public Image BackgroundImage;
        public Sprite DefaultImage;

        public void Initialize(OfferModel model)
        {
            this.model = model.BankModel;
            SetBackgroundImage(model);
            Initialize();
        }

        private void SetBackgroundImage(OfferModel model)
        {
            // Falls back to DefaultImage when the model has no sprite. The native size is applied
            // first, then the model's scale.
            BackgroundImage.sprite = model.BackgroundImage != null ? model.BackgroundImage : DefaultImage;
            BackgroundImage.SetNativeSize();
            BackgroundImage.transform.localScale = model.BackgroundImageScale;
        }
    }
}
