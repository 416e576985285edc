// Stand-in for Unity's Addressables resource locations (UnityEngine.ResourceManagement.ResourceLocations): a location
// names one asset the project ships in its Resources folder, by its path there.
namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string InternalId { get; }
    }

    /// <summary>An asset in the shipped Resources folder; InternalId is its path there, without extension.</summary>
    internal sealed class ResourcesLocation : IResourceLocation
    {
        public ResourcesLocation(string internalId)
        {
            InternalId = internalId;
        }

        public string InternalId { get; }

        public override string ToString() => InternalId;
    }
}
