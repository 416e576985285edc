/*
 * Orders map objects by drawing precedence: a copy of the list is sorted with a comparison built
 * from StandardComparator, so objects it reports as in front of others come earlier. The list
 * given to the constructor is never reordered.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Expeditions.Map.Sorting
{
    public class IsometricSorter
    {
        private readonly StandardComparator _comparator;

        private readonly List<EEMapObject> _objects;

        public IsometricSorter(StandardComparator comparator, List<EEMapObject> objects)
        {
            _comparator = comparator;
            _objects = objects;
        }

        public List<EEMapObject> Sort()
        {
            // An empty input is returned as the same list instance, not a copy.
            if (!_objects.Any())
            {
                return _objects;
            }

            return SimpleSort();
        }

        private List<EEMapObject> SimpleSort()
        {
            var result = new List<EEMapObject>(_objects);
            // Returns -1 when the first object is in front, 1 when only the second is, and 0
            // otherwise; List.Sort is not stable, so objects that compare as 0 keep no guaranteed
            // order.
            result.Sort((mapObject1, mapObject2) =>
            {
                if (mapObject1 == mapObject2)
                {
                    return 0;
                }

                if (_comparator.IsFirstInFrontOfSecond(mapObject1, mapObject2))
                {
                    return -1;
                }

                return _comparator.IsFirstInFrontOfSecond(mapObject2, mapObject1)
                    ? 1
                    : 0;
            });
            return result;
        }
    }
}
