using System.Collections.Generic;

namespace TopologicalSorting
{
    // The processes to be put in order; each process adds itself when made.
    public class DependencyGraph
    {
        private readonly List<OrderedProcess> _processes = new List<OrderedProcess>();

        internal void Add(OrderedProcess process)
        {
            _processes.Add(process);
        }
    }
}
