/*
 * Empty manifest entry subtype; its behaviour is all inherited from LoadableEntry.
 */
namespace LoadableContent.Core.Manifest.Entries
{
    public class EntryRO : LoadableEntry
    {
    }
}
