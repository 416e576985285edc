/*
 * Read-only description of a manifest entry: campaign and template IDs, type, audience, promo,
 * distribution, time window, active flag, duration and version, plus builders for a full ID and a
 * path.
 */
using Newtonsoft.Json;

namespace LoadableContent.Core.Manifest.Entries
{
    public interface IManifestEntry
    {
        string CampaignId { get; }
        string TemplateId { get; }
        string Type { get; }
        string Audience { get; }
        float Promo { get; }
        string Distribution { get; }
        long Till { get; }
        long From { get; }
        bool Active { get; }
        int Duration { get; }
        int Version { get; }

        string GetFullID();
        string GetPath();
    }
}
