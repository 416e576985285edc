/*
 * Loadable entry that reads an optional customInfo attribute from XML and exposes the gap between
 * Till and that value as TakeRewardSeconds.
 */
using System;
using System.Xml;
using Newtonsoft.Json;
using Welrafen.Helpers;
using Welrafen.MCMU;
using Welrafen.MCMU.GD;
using Math = System.Math;
using LoadableContent.Core.Manifest.Entries;

namespace GameEvents.TournamentsGD
{
    [Serializable]
    public class EntryTO : LoadableEntry
    {
        long _receiveScoreTill;
        
        public long TakeRewardSeconds => Till - _receiveScoreTill;

        public override void Initialize(XmlElement xml)
        {
            base.Initialize(xml);
            // Integer division by 1000 truncates, so 5500 becomes 5. Without the attribute the
            // field stays 0 and TakeRewardSeconds equals Till.
            if (xml.HasAttribute("customInfo"))
                _receiveScoreTill = long.Parse(xml.Attributes["customInfo"].Value) / 1000;
        }
    }
}
