/*
 * Wraps a map object as a node of a topological dependency graph, registered under the object's
 * ToString text.
 */
using System;
using Math = System.Math;

namespace Expeditions.Map.Sorting
{
    class SortingProcess : TopologicalSorting.OrderedProcess
    {
        public readonly EEMapObject Object;

        public SortingProcess(TopologicalSorting.DependencyGraph dependencyGraph, EEMapObject o) : base(dependencyGraph, o.ToString())
        {
            Object = o;
        }
    }
}
