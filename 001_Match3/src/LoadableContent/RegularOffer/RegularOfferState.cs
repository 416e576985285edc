/*
 * Keeps the saved records of all regular offers in one serializable list, which
 * RegularOfferModel.InitializeOffer scans to count how often each offer was already chosen.
 */
using System;
using System.Collections.Generic;
using LoadableContent.Core;

namespace LoadableContent.RegularOffer
{
    [Serializable]
    public class RegularOfferState : LCState<RegularOfferData>
    {
        public List<RegularOfferData> Data;

        public RegularOfferState()
        {
            Data = new List<RegularOfferData>();
        }

        public override List<RegularOfferData> GetList()
        {
            return Data;
        }

        public void Add(RegularOfferData data)
        {
            // Skips a record when Find already returns one for the same Id, so each Id is stored
            // once.
            if (Find(data.Id) != null)
            {
                return;
            }

            Data.Add(data);
        }
    }
}
