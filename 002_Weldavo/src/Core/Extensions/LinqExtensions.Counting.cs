using System.Collections.Generic;

namespace Weldavo.Core.Extensions
{
    public static partial class LinqExtensions
    {
        public static int Count<T>(this IEnumerable<T> source)
        {
            var count = 0;
            foreach (var _ in source)
                count++;
            return count;
        }

        public static int Count<T>(this IList<T> source)
        {
            return source.Count;
        }

        public static int Sum(this IEnumerable<int> source)
        {
            var sum = 0;
            foreach (var item in source)
                sum += item;
            return sum;
        }

        public static int Sum(this IList<int> source)
        {
            return Sum((IEnumerable<int>)source);
        }
    }
}
