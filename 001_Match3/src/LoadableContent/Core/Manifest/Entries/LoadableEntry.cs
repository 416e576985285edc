/*
 * Manifest entry that adds a preloader flag and a content URL to the base manifest fields. The URL
 * is read from a "urls" child element during the base class's child-node loop.
 */
using System;
using System.Xml;
using Newtonsoft.Json;
using UnityEngine;

namespace LoadableContent.Core.Manifest.Entries
{
    [Serializable]
    public class LoadableEntry : ManifestEntry
    {
        public string _url = "";
        public string _urlDownScale = "";
        public bool _preloader;

        public override void Initialize(XmlElement xml)
        {
            base.Initialize(xml);
            // A missing attribute gives false. A present value is run through bool.Parse, which
            // throws on text other than true/false.
            _preloader = xml.HasAttribute("preloader") && bool.Parse(xml.Attributes["preloader"].Value);
        }

        protected override void ParseChildNode(XmlElement childNode)
        {
            base.ParseChildNode(childNode);

            // Runs after the base handler for each child, so "distribution" is still parsed. Only
            // a "urls" element carrying a url attribute sets _url.
            if (childNode.Name == "urls" && childNode.HasAttribute("url"))
                _url = childNode.Attributes["url"].Value;
        }

        public string Url => _url;
        public string UrlDownScale => _urlDownScale;
        public bool Preloader => _preloader;

        public string GetUrl(bool downScale)
        {
            // Chooses between the two stored URLs.
            return downScale ? _urlDownScale : _url;
        }
    }
}
