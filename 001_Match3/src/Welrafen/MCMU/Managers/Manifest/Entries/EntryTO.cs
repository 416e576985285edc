/*
 * Manifest entry for a tournament offer. It also reads an optional customInfo attribute and
 * exposes the gap between it and Till.
 */
using System;
using System.Xml;

namespace Welrafen.MCMU.Managers.Manifest.Entries
{
    [Serializable]
    public class EntryTO : LoadableEntry
    {
        public long _receiveScoreTill = 0;
        
        public long ReceiveScoreTill => _receiveScoreTill;

        public override void Initialize(XmlElement xml)
        {
            base.Initialize(xml);
            if (xml.HasAttribute("customInfo"))
            {
                // Integer division, so customInfo 90500 gives 90; without the attribute the value
                // stays 0.
                _receiveScoreTill = Int64.Parse(((XmlNode)xml).Attributes["customInfo"].Value) / 1000;
            }
        }

        public long TakeRewardSeconds => Till - ReceiveScoreTill;
    }
}
