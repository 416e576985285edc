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

        // The address with the parameters added to its query, escaped.
        public static Uri Query(this Uri uri, IDictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return uri;

            var query = string.Join("&", parameters.Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var builder = new UriBuilder(uri);
            builder.Query = string.IsNullOrEmpty(builder.Query) || builder.Query == "?"
                ? query
                : builder.Query.TrimStart('?') + "&" + query;
            return builder.Uri;
        }

        // The address with the request's signature added, as the server signs its answers: a head character, then
        // four characters of the MD5 of the head, the parameters' values in key order and the body.
        public static Uri Sign(this Uri uri, IDictionary<string, string> parameters, string data)
        {
            var head = ((char)('a' + UnityEngine.Random.Range(0, 26))).ToString();
            var text = head + string.Concat(parameters.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value)) + data;
            string md5;
            using (var hash = System.Security.Cryptography.MD5.Create())
                md5 = string.Concat(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            return uri.Query(new Dictionary<string, string> { { "sign", head + md5.Substring(3, 4) } });
        }
    }
}
