/*
 * Non-instant entry that opens the converting offer window when entered and accepts only
 * ConvertingOfferResumer instances in CanResume.
 */
namespace SelfOrderableEventChain.Entries
{
    internal class ConvertingOffer : ChainEntry<Resumers.ConvertingOfferResumer>
    {
        public ConvertingOffer() : base(ChainEntryId.offer_CONVERTING)
        {
        }

        public override void OnEnter()
        {
            GameSession.PlayerProgress.ConvertingOfferState.OpenWindow(true);
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
