/*
 * Compares two cloud masks anchor by anchor to find which clouds to remove and which to add.
 */
using Expeditions.Map.Exploration;

namespace Expeditions.Map.Clouds
{
    public class CloudsMaskDeltaCalculator
    {
        private readonly CloudsMask _previous;
        private readonly CloudsMask _next;

        public CloudsMaskDeltaCalculator(CloudsMask previous, CloudsMask next)
        {
            _previous = previous;
            _next = next;
        }

        public CloudsMaskDelta Execute()
        {  
            var delta = new CloudsMaskDelta();

            // Both masks must be the same size, since the bounds are taken from the previous one
            // only.
            var x = _previous.MetaMask.GetLength(0);
            var y = _previous.MetaMask.GetLength(1);

            for (var i = 0; i < x; i++)
            {
                for (var j = 0; j < y; j++)
                {
                    var prevCloudType = _previous.MetaMask[i, j];
                    var nextCloudType = _next.MetaMask[i, j];

                    if (prevCloudType == nextCloudType)
                    {
                        continue;
                    }

                    var gridPosition = new GridPosition(i, j);
                    
                    // A changed anchor can land in both lists. Medium to Small despawns the old
                    // cloud and spawns the new one, while None to Small only spawns and Small to
                    // None only despawns.
                    if (prevCloudType != CloudType.None && nextCloudType != prevCloudType)
                    {
                        delta.Despawned.Add(gridPosition);
                    }

                    if (prevCloudType != nextCloudType && nextCloudType != CloudType.None)
                    {
                        delta.Spawned.Add(gridPosition);
                    }
                }
            }

            return delta;
        }
    }
}
