/*
 * Read-only view of one manifest entry: identifiers, type, audience, promo value, From and Till,
 * duration, version and active flag, plus path lookups for its files and named skins.
 */
namespace Welrafen.MCMU.Managers.Manifest.Entries
{
    public interface IManifestEntry
    {
        string GetFullID();
        string GetPath();
        string GetSkinPath(string name);

        string TemplateId { get; }
        string CampaignId { get; }
        string Type { get; }
        string Audience { get; }
        float Promo { get; }
        long Till { get; }
        long From { get; }
        int Duration { get; }
        int Version { get; }
        bool Active { get; }
    }
}
