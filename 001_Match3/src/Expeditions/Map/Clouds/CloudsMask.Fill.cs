namespace Expeditions.Map.Clouds
{
    using Exploration;

    public partial class CloudsMask
    {
        /// <summary>Covers with clouds of the given type every free place of the mask whose cells all have the
        /// given visibility; with checkRandom the type is drawn per place (big, medium or small).</summary>
        void Fill(VisibilityState visibilityState, CloudType cloudType, bool checkRandom)
        {
            for (var x = 0; x < _gridData.X; x += _stepSize)
            {
                for (var y = 0; y < _gridData.Y; y += _stepSize)
                {
                    var type = GetType(cloudType, checkRandom, x, y);
                    var size = ToSize(type);
                    if (x % size.X != 0 || y % size.Y != 0) continue;

                    var position = new GridPosition(x, y);
                    if (IsValid(visibilityState, position, size))
                    {
                        InsertCloud(size, position, type);
                    }
                }
            }
        }

        public void Colorize(GizmosIsometricGrid gizmosIsometricGrid)
        {
            if (!gizmosIsometricGrid.IsInitialized) return;

            gizmosIsometricGrid.CleanMatrix();
            for (var x = 0; x < _mask.GetLength(0); x++)
            {
                for (var y = 0; y < _mask.GetLength(1); y++)
                {
                    var cloudType = _mask[x, y].CloudType;
                    if (cloudType == CloudType.None) continue;
                    gizmosIsometricGrid.SetColor(new GridPosition(x, y), ToColor(cloudType));
                }
            }
        }
    }
}
