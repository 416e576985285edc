namespace TopologicalSorting
{
    // A named process in a dependency graph.
    public class OrderedProcess
    {
        public readonly DependencyGraph Graph;
        public readonly string Name;

        public OrderedProcess(DependencyGraph graph, string name)
        {
            Graph = graph;
            Name = name;
            graph.Add(this);
        }
    }
}
