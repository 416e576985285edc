using System;
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;

namespace LoadableContent.RegularOffer
{
    [Serializable]
    public class RegularOfferData : LCData
    {
        public string BlockID;
        public string GroupID;
        public string OfferID;

        public RegularOfferData(string id, DistributionData distribution = null) : base(id, distribution)
        {
        }
    }
}
