/*
 * Stores named boolean flags in a list, which OfferSaver uses to record whether an offer was
 * completed. SetState updates the first entry with a matching id or appends a new one, so each id
 * has a single entry. GetState reads false for ids never set.
 */
using System.Collections.Generic;

namespace Welrafen.MCMU.PP
{
    [System.Serializable]
    public class StandardOffersState
    {
        private List<StandardOfferState> _states = new List<StandardOfferState>();

        public void SetState(string id, bool state)
        {
            var founded = _states.Find(offerState => offerState.Id.Equals(id));
            if (founded == null)
            {
                _states.Add(new StandardOfferState(id, state));
                return;
            }

            founded.State = state;
        }

        public bool GetState(string id)
        {
            var state = FindState(id);
            if (state == null) return false;

            return state.State;
        }

        private StandardOfferState FindState(string id)
        {
            // Ids are compared with Equals, so matching is exact and case-sensitive.
            return _states.Find(offerState => offerState.Id.Equals(id));
        }

        [System.Serializable]
        class StandardOfferState
        {
            public readonly string Id;

            public bool State;// "false" = not completed, "true" = completed

            public StandardOfferState(string id, bool state)
            {
                Id = id;
                State = state;
            }
        }
    }
}
