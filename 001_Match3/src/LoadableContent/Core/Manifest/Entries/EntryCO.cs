/*
 * Empty manifest entry subtype; all of its behaviour comes from LoadableEntry.
 */
namespace LoadableContent.Core.Manifest.Entries
{
    public class EntryCO : LoadableEntry
    {
    }
}
