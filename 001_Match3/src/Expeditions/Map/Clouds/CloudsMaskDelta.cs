/*
 * Anchor cells where a cloud was added (Spawned) or removed (Despawned) between two masks.
 */
using System.Collections.Generic;

namespace Expeditions.Map.Clouds
{
    public class CloudsMaskDelta
    {
        public List<GridPosition> Spawned = new List<GridPosition>();
        public List<GridPosition> Despawned = new List<GridPosition>();
    }
}
