/*
 * Empty manifest entry subtype that only inherits LoadableEntry's members.
 */
namespace LoadableContent.Core.Manifest.Entries
{
    public class EntryPE : LoadableEntry
    {
    }
}
