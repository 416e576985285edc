using System.Collections.Generic;

namespace Analytics
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies every key and value of <paramref name="source"/> into <paramref name="target"/> (a key present in both takes the source's value).
        /// </summary>
        public static void AddAllKVPFrom<TKey, TValue>(this Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
        {
            if (source == null)
                return;
            foreach (var pair in source)
                target[pair.Key] = pair.Value;
        }
    }
}
