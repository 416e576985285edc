/*
 * Parses one manifest <entry> element into identifiers and distribution timing. Subclasses extend
 * it by overriding Initialize (calling base first) and ParseChildNode. Initialize reads id,
 * campaignId, type and version from the element, then passes every child element to
 * ParseChildNode. The "distribution" child supplies type, audience, promo, time window, duration
 * and active flag. All times arrive in milliseconds and are stored as seconds.
 */
using System;
using System.Xml;
using UnityEngine;

namespace LoadableContent.Core.Manifest.Entries
{
    [Serializable]
    public class ManifestEntry : IManifestEntry
    {
        public const string PERMANENT = "permanent";
        public const string FIXED = "fixed";
        public const string FLOAT = "float";

        public string _campaignId;
        public string _templateId;
        public string _type;
        public int _version;

        public bool _active;
        public string _distribution;
        public string _audience;

        public float _promo;

        public long _till;
        public long _from;

        public int _duration;

        public string CampaignId => _campaignId;
        public string TemplateId => _templateId;
        public long Till => _till;
        public long From => _from;
        public int Duration => _duration;
        public int Version => _version;
        public bool Active => _active;
        public string Type => _type;
        public string Audience => _audience;
        public float Promo => _promo;
        public string Distribution => _distribution;

        public virtual void Initialize(XmlElement xml)
        {
            // Required attributes: a missing id or campaignId makes GetNamedItem return null and
            // throws, and missing type or version also fails.
            _templateId = xml.Attributes.GetNamedItem("id").Value;
            _campaignId = xml.Attributes.GetNamedItem("campaignId").Value;
            _type = xml.Attributes["type"].Value;
            _version = int.Parse(xml.Attributes["version"].Value);

            // The loop casts each child to XmlElement, so the entry is expected to hold only
            // element children.
            foreach (XmlElement childNode in xml.ChildNodes)
            {
                ParseChildNode(childNode);
            }
        }

        protected virtual void ParseChildNode(XmlElement childNode)
        {
            if (childNode.Name == "distribution")
            {
                _distribution = childNode.Attributes["type"].Value;
                _audience = childNode.HasAttribute("audience") ? childNode.Attributes["audience"].Value : "";
                // Milliseconds converted to whole seconds, rounded down: 12345 gives 12. An absent
                // promo gives 0.
                _promo = childNode.HasAttribute("promo")
                    ? Mathf.Floor(float.Parse(childNode.Attributes["promo"].Value) / 1000)
                    : 0;
                // Permanent distributions get from and till of 0 and need no from/till attributes.
                // Other types require both, e.g. from 1700000000000 is stored as 1700000000.
                _from = _distribution == PERMANENT ? 0 : long.Parse(childNode.Attributes["from"].Value) / 1000;
                _till = _distribution == PERMANENT ? 0 : long.Parse(childNode.Attributes["till"].Value) / 1000;

                if (childNode.HasAttribute("duration"))
                {
                    _duration = int.Parse(childNode.Attributes["duration"].Value);
                    // Zero duration is mapped to -1, and other values are converted to seconds:
                    // 60000 gives 60. With no attribute the field stays 0.
                    _duration = _duration == 0 ? -1 : (int)(_duration / 1000);
                }

                // Absent active means inactive.
                _active = childNode.HasAttribute("active") && bool.Parse(childNode.Attributes["active"].Value);
            }
        }

        public virtual string GetFullID()
        {
            // Type and campaign joined by a colon: type "t", campaign "c" gives "t:c".
            return _type + ":" + _campaignId;
        }

        public string GetPath()
        {
            // The directory is keyed by campaign id, while EntrySE builds its levels path from
            // TemplateId.
            return ManifestConfig.GetContentDirectory(_type, _campaignId);
        }
    }
}
