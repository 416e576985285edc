using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace LoadableContent.Core.Manifest
{
    public static class ManifestExtensions
    {
        // The manifest text as an XML document; null when there is none or it does not parse.
        public static XmlDocument ToXML(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            var document = new XmlDocument();
            try
            {
                document.LoadXml(text);
            }
            catch (XmlException e)
            {
                UnityEngine.Debug.LogWarning("manifest is no XML: " + e.Message);
                return null;
            }

            return document;
        }
    }
}
