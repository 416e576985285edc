/*
 * Manifest entry for tournaments that reads a mode and a score-receiving deadline. From these it
 * derives how long the reward-collection window after that deadline lasts.
 */
using System;
using System.Xml;
using LoadableContent.Tournament;
using UnityEngine;

namespace LoadableContent.Core.Manifest.Entries
{
    public class EntryTO : LoadableEntry
    {
        private long _receiveScoreTill;
        public TournamentType Mode;

        // in seconds
        public long TakeRewardSeconds => Till - _receiveScoreTill;

        public override void Initialize(XmlElement xml)
        {
            base.Initialize(xml);
            // On an unknown mode value, TryParse sets Mode to the enum's default.
            if (xml.HasAttribute("mode")) Enum.TryParse(xml.Attributes["mode"].Value, out Mode);
            // The attribute is in milliseconds and is divided to seconds so it can be subtracted
            // from Till, which ManifestEntry also stores in seconds.
            if (xml.HasAttribute("customInfo")) _receiveScoreTill = long.Parse(xml.Attributes["customInfo"].Value) / 1000;
        }
    }
}
