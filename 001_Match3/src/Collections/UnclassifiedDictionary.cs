/*
 * Stores nullable ints under string keys, each wrapped in a one-item Tuple. GetInt unwraps it and
 * returns null for a stored null or for any entry that is not a Tuple<int?>. Add replaces any
 * existing value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Collections
{
    public class UnclassifiedDictionary : IEnumerable
    {
        private readonly Dictionary<string, ITuple> _dictionary = new Dictionary<string, ITuple>();
        
        public int? GetInt(string key)
        {
            return _dictionary[key] is Tuple<int?> tuple ? tuple.Item1 : null;
        }

        public void Add(string key, int? value)
        {
            _dictionary[key] = new Tuple<int?>(value);
        }

        public IEnumerator GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
    }
}
