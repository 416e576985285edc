using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Utils
{
    /// <summary>Builds the game's server request addresses.</summary>
    public static class UriExtensions
    {
        /// <summary>The address with the parameters added to its query, escaped.</summary>
        public static Uri Query(this Uri uri, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var list = parameters?.ToList() ?? new List<KeyValuePair<string, string>>();
            if (list.Count == 0)
                return uri;

            var query = string.Join("&", list.Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var builder = new UriBuilder(uri);
            builder.Query = string.IsNullOrEmpty(builder.Query) || builder.Query == "?"
                ? query
                : builder.Query.TrimStart('?') + "&" + query;
            return builder.Uri;
        }

        /// <summary>
        /// The address with a "sign" parameter the server checks, made as the server signs its answers: a random head
        /// character, then four characters of the MD5 of the head, the parameters' values in order and the body.
        /// </summary>
        public static Uri Sign(this Uri uri, IEnumerable<KeyValuePair<string, string>> parameters, string body)
        {
            var head = ((char)('a' + new Random().Next(26))).ToString();
            var sb = new StringBuilder(head);
            foreach (var p in parameters)
                sb.Append(p.Value);
            sb.Append(body);
            var sign = head + CommonUtils.GetMD5OfString(sb.ToString()).Substring(3, 4);
            return uri.Query(new[] { new KeyValuePair<string, string>("sign", sign) });
        }
    }
}
