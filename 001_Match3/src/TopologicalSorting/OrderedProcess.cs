namespace TopologicalSorting
{
    // A named process in a dependency graph.
    public class OrderedProcess
    {
        public readonly string Name;

        public OrderedProcess(DependencyGraph graph, string name)
        {
            Name = name;
            graph.Add(this);
        }
    }
}
