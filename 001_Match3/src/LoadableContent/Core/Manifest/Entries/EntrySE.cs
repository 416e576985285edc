/*
 * Builds a special event's levels URL as the static files base plus its special_event content
 * directory (by TemplateId) plus "/levels".
 */
using Utils;

namespace LoadableContent.Core.Manifest.Entries
{
    public class EntrySE : LoadableEntry
    {
        public string GetLevelsURL()
        {
            return Constants.StaticFilesUrl + ManifestConfig.GetContentDirectory("special_event", TemplateId) +
                   "/levels";
        }
    }
}
