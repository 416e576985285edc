/*
 * Empty manifest entry subtype; LoadableEntry supplies everything it does.
 */
namespace LoadableContent.Core.Manifest.Entries
{
    public class EntryMP : LoadableEntry
    {
    }
}
