/*
 * Level-select window that also shows an offer: it runs the base Initialize with the level numbers
 * and context, passes the offer type to OfferView inside a new OfferModel, and returns itself so
 * callers can chain.
 */
using Welrafen.MCMU.GD;
using UI.ExitLevelUI.OfferUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class SelectLevelOfferedUI : SelectLevelUI
    {
        public OfferView OfferView;
        
        public WindowUIBase Initialize(StandardOffer standardOffer, int current, int from, Match3.Match3ContextBase context)
        {
            Initialize(current, from, context);

            OfferView.Set(new OfferModel()
            {
                Type = standardOffer
            });
            
            return this;
        }
    }
}
