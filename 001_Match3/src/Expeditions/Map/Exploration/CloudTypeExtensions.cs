/*
 * Reports whether a cloud type is one of the three cloud sizes; None, Blocked and any other value
 * count as no cloud.
 */
namespace Expeditions.Map.Exploration
{
    public static class CloudTypeExtensions
    {
        public static bool IsAnyCloud(this CloudType cloudType)
        {
            switch (cloudType)
            {
                case CloudType.Small:
                case CloudType.Medium:
                case CloudType.Big:
                    // Small, Medium and Big are the only values that return true.
                    return true;
                case CloudType.None:
                case CloudType.Blocked:
                default:
                    return false;
            }
        }
    }
}
