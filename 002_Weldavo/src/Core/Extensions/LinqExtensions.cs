using System;
using System.Collections;
using System.Collections.Generic;

namespace Weldavo.Core.Extensions
{
    /// <summary>
    /// The studio's own query helpers, used where System.Linq is not imported. They are eager: a query gives a list.
    /// Each comes for sequences and for lists (the better match for lists and arrays, also where System.Linq is
    /// imported). Max with a selector gives the element with the largest key; SortBy sorts by a "less" function.
    /// </summary>
    public static partial class LinqExtensions
    {
        public static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void Do<T>(this IList<T> source, Action<T> action)
        {
            Do((IEnumerable<T>)source, action);
        }

        public static void Do<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }

        public static bool Any<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
            {
                return e.MoveNext();
            }
        }

        public static bool Any<T>(this IList<T> source)
        {
            return Any((IEnumerable<T>)source);
        }

        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                    return true;
            }
            return false;
        }

        public static bool Any<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return Any((IEnumerable<T>)source, predicate);
        }

        public static bool All<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (var item in source)
            {
                if (!predicate(item))
                    return false;
            }
            return true;
        }

        public static bool All<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return All((IEnumerable<T>)source, predicate);
        }

        public static T First<T>(this IEnumerable<T> source)
        {
            foreach (var item in source)
                return item;
            throw new InvalidOperationException("Sequence contains no elements");
        }

        public static T First<T>(this IList<T> source)
        {
            return First((IEnumerable<T>)source);
        }

        public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                    return item;
            }
            throw new InvalidOperationException("Sequence contains no matching element");
        }

        public static T First<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return First((IEnumerable<T>)source, predicate);
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> source)
        {
            foreach (var item in source)
                return item;
            return default(T);
        }

        public static T FirstOrDefault<T>(this IList<T> source)
        {
            return FirstOrDefault((IEnumerable<T>)source);
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                    return item;
            }
            return default(T);
        }

        public static T FirstOrDefault<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return FirstOrDefault((IEnumerable<T>)source, predicate);
        }

        public static T Last<T>(this IEnumerable<T> source)
        {
            var list = new List<T>(source);
            if (list.Count == 0)
                throw new InvalidOperationException("Sequence contains no elements");
            return list[list.Count - 1];
        }

        public static T Last<T>(this IList<T> source)
        {
            return Last((IEnumerable<T>)source);
        }

        public static T Last<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var found = false;
            var result = default(T);
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    found = true;
                    result = item;
                }
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no matching element");
            return result;
        }

        public static T Last<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return Last((IEnumerable<T>)source, predicate);
        }

        public static T LastOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var result = default(T);
            foreach (var item in source)
            {
                if (predicate(item))
                    result = item;
            }
            return result;
        }

        public static T LastOrDefault<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return LastOrDefault((IEnumerable<T>)source, predicate);
        }

        public static T ElementAt<T>(this IEnumerable<T> source, int index)
        {
            var i = 0;
            foreach (var item in source)
            {
                if (i++ == index)
                    return item;
            }
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public static T ElementAt<T>(this IList<T> source, int index)
        {
            return ElementAt((IEnumerable<T>)source, index);
        }

        public static List<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            var result = new List<TResult>();
            foreach (var item in source)
                result.Add(selector(item));
            return result;
        }

        public static List<TResult> Select<T, TResult>(this IList<T> source, Func<T, TResult> selector)
        {
            return Select((IEnumerable<T>)source, selector);
        }

        public static List<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, int, TResult> selector)
        {
            var result = new List<TResult>();
            var i = 0;
            foreach (var item in source)
                result.Add(selector(item, i++));
            return result;
        }

        public static List<TResult> Select<T, TResult>(this IList<T> source, Func<T, int, TResult> selector)
        {
            return Select((IEnumerable<T>)source, selector);
        }

        public static List<TResult> SelectMany<T, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TResult>> selector)
        {
            var result = new List<TResult>();
            foreach (var item in source)
                result.AddRange(selector(item));
            return result;
        }

        public static List<TResult> SelectMany<T, TResult>(this IList<T> source, Func<T, IEnumerable<TResult>> selector)
        {
            return SelectMany((IEnumerable<T>)source, selector);
        }

        public static List<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var result = new List<T>();
            foreach (var item in source)
            {
                if (predicate(item))
                    result.Add(item);
            }
            return result;
        }

        public static List<T> Where<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return Where((IEnumerable<T>)source, predicate);
        }

        public static List<T> Skip<T>(this IEnumerable<T> source, int count)
        {
            var result = new List<T>();
            foreach (var item in source)
            {
                if (count-- <= 0)
                    result.Add(item);
            }
            return result;
        }

        public static List<T> Skip<T>(this IList<T> source, int count)
        {
            return Skip((IEnumerable<T>)source, count);
        }

        public static List<T> Take<T>(this IEnumerable<T> source, int count)
        {
            var result = new List<T>();
            foreach (var item in source)
            {
                if (result.Count >= count)
                    break;
                result.Add(item);
            }
            return result;
        }

        public static List<T> Take<T>(this IList<T> source, int count)
        {
            return Take((IEnumerable<T>)source, count);
        }

        public static List<T> Union<T>(this IEnumerable<T> source, IEnumerable<T> second)
        {
            var result = new List<T>();
            var seen = new HashSet<T>();
            foreach (var item in source)
            {
                if (seen.Add(item))
                    result.Add(item);
            }
            foreach (var item in second)
            {
                if (seen.Add(item))
                    result.Add(item);
            }
            return result;
        }

        public static List<T> Union<T>(this IList<T> source, IEnumerable<T> second)
        {
            return Union((IEnumerable<T>)source, second);
        }

        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return new List<T>(source);
        }

        public static List<T> ToList<T>(this IList<T> source)
        {
            return ToList((IEnumerable<T>)source);
        }

        public static Dictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(this IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (var item in source)
                result.Add(keySelector(item), valueSelector(item));
            return result;
        }

        public static Dictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(this IList<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            return ToDictionary((IEnumerable<T>)source, keySelector, valueSelector);
        }

        /// <summary>The elements grouped by key, in the order each key first appears.</summary>
        public static List<KeyValuePair<TKey, IEnumerable<T>>> GroupBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var groups = new Dictionary<TKey, List<T>>();
            var keys = new List<TKey>();
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (!groups.TryGetValue(key, out var group))
                {
                    groups[key] = group = new List<T>();
                    keys.Add(key);
                }
                group.Add(item);
            }
            var result = new List<KeyValuePair<TKey, IEnumerable<T>>>();
            foreach (var key in keys)
                result.Add(new KeyValuePair<TKey, IEnumerable<T>>(key, groups[key]));
            return result;
        }

        public static List<KeyValuePair<TKey, IEnumerable<T>>> GroupBy<T, TKey>(this IList<T> source, Func<T, TKey> keySelector)
        {
            return GroupBy((IEnumerable<T>)source, keySelector);
        }

        public static int Sum<T>(this IEnumerable<T> source, Func<T, int> selector)
        {
            var sum = 0;
            foreach (var item in source)
                sum += selector(item);
            return sum;
        }

        public static int Sum<T>(this IList<T> source, Func<T, int> selector)
        {
            return Sum((IEnumerable<T>)source, selector);
        }

        /// <summary>The element whose key is the largest (the first of equals).</summary>
        public static T Max<T>(this IEnumerable<T> source, Func<T, int> selector)
        {
            var found = false;
            var best = default(T);
            var bestKey = 0;
            foreach (var item in source)
            {
                var key = selector(item);
                if (!found || key > bestKey)
                {
                    best = item;
                    bestKey = key;
                }
                found = true;
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }

        public static T Max<T>(this IList<T> source, Func<T, int> selector)
        {
            return Max((IEnumerable<T>)source, selector);
        }

        /// <summary>
        /// Sorted by a "less" function (less(a, b) is true when a goes before b). A stable sort keeps equal
        /// elements in their order; an unstable one may not.
        /// </summary>
        public static List<T> SortBy<T>(this IEnumerable<T> source, Func<T, T, bool> less, bool stable = true)
        {
            var list = new List<T>(source);
            Comparison<T> comparison = (a, b) => less(a, b) ? -1 : less(b, a) ? 1 : 0;
            if (!stable)
            {
                list.Sort(comparison);
                return list;
            }
            var keyed = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < list.Count; i++)
                keyed.Add(new KeyValuePair<int, T>(i, list[i]));
            keyed.Sort((a, b) =>
            {
                var c = comparison(a.Value, b.Value);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            return keyed.ConvertAll(p => p.Value);
        }

        public static List<T> SortBy<T>(this IList<T> source, Func<T, T, bool> less, bool stable = true)
        {
            return SortBy((IEnumerable<T>)source, less, stable);
        }

        public static List<T> SortByDescending<T>(this IEnumerable<T> source, Func<T, T, bool> less, bool stable = true)
        {
            return source.SortBy((a, b) => less(b, a), stable);
        }

        public static List<T> SortByDescending<T>(this IList<T> source, Func<T, T, bool> less, bool stable = true)
        {
            return SortByDescending((IEnumerable<T>)source, less, stable);
        }

        public static List<T> Where<T>(this IList<T> source, Func<T, int, bool> predicate)
        {
            var result = new List<T>();
            for (int i = 0; i < source.Count; i++)
            {
                if (predicate(source[i], i))
                    result.Add(source[i]);
            }
            return result;
        }

        public static int Count<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var count = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    count++;
            }
            return count;
        }

        public static int Count<T>(this IList<T> source, Func<T, bool> predicate)
        {
            return Count((IEnumerable<T>)source, predicate);
        }

        /// <summary>Runs the action over a copy of the list, by index, so the action may change the list.</summary>
        public static void Do_iter<T>(this List<T> source, Action<T> action)
        {
            var copy = source.ToArray();
            for (int i = 0; i < copy.Length; i++)
            {
                action(copy[i]);
            }
        }

        /// <summary>Any over a list by index.</summary>
        public static bool Any_iter<T>(this List<T> source, Func<T, bool> predicate)
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (predicate(source[i]))
                    return true;
            }
            return false;
        }

        public static List<T> Cast<T>(this IEnumerable source)
        {
            var result = new List<T>();
            foreach (var item in source)
                result.Add((T)item);
            return result;
        }

        public static int Min(this IEnumerable<int> source)
        {
            var found = false;
            var min = 0;
            foreach (var item in source)
            {
                if (!found || item < min)
                    min = item;
                found = true;
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no elements");
            return min;
        }

        public static int Max(this IEnumerable<int> source)
        {
            var found = false;
            var max = 0;
            foreach (var item in source)
            {
                if (!found || item > max)
                    max = item;
                found = true;
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no elements");
            return max;
        }

        /// <summary>A random element of the list, by the engine's random generator.</summary>
        public static T UnityRandomElement<T>(this List<T> source)
        {
            return source[UnityEngine.Random.Range(0, source.Count)];
        }

        public static void AddUnique<T>(this List<T> source, T item)
        {
            if (!source.Contains(item))
                source.Add(item);
        }

        public static void AddUniqueRange<T>(this List<T> source, IEnumerable<T> items)
        {
            foreach (var item in items)
                source.AddUnique(item);
        }
    }
}
