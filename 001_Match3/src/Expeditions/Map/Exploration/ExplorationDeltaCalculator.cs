namespace Expeditions.Map.Exploration
{
    /// <summary>The cells whose visibility differs between two explorations of the map (none before the first).</summary>
    public class ExplorationDeltaCalculator
    {
        private readonly Exploration _previous;
        private readonly Exploration _next;

        public ExplorationDeltaCalculator(Exploration previous, Exploration next)
        {
            _previous = previous;
            _next = next;
        }

        public ExplorationDelta Execute()
        {
            var delta = new ExplorationDelta();
            var next = _next.MaskFull;

            for (var i = 0; i < next.GetLength(0); i++)
            {
                for (var j = 0; j < next.GetLength(1); j++)
                {
                    var from = _previous != null ? _previous.MaskFull[i, j] : VisibilityState.None;
                    var to = next[i, j];
                    if (from != to)
                    {
                        delta.List.Add(new ExplorationDelta.Delta(new GridPosition(i, j), from, to));
                    }
                }
            }

            return delta;
        }
    }
}
