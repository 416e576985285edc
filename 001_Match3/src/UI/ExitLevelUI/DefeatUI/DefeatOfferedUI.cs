/*
 * Defeat window variant that also shows an offer: Initialize runs the base defeat setup first,
 * then fills the offer view with the given offer type.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents;
using UI.ExitLevelUI.OfferUI;
using UnityEngine;

namespace UI.ExitLevelUI.DefeatUI
{
    class DefeatOfferedUI : DefeatUI
    {
        [SerializeField] private OfferView _offerView;

        public DefeatOfferedUI()
        {
        }

        public WindowUIBase Initialize(StandardOffer standardOffer)
        {
            base.Initialize();
            _offerView.Set(new OfferModel { Type = standardOffer });
            return this;
        }
    }
}
