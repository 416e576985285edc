// Stand-in for Crosstales' Bad Word Filter (Crosstales.BWF.BWFManager): Contains tells whether a text holds a
// word of a small built-in list (matched case-insensitively; the strongest words also inside longer words,
// the others only as whole words, so that e.g. "class" or "Dickens" pass).
using System.Linq;
using System.Text.RegularExpressions;

namespace Crosstales.BWF
{
    public static class BWFManager
    {
        private static readonly string[] AnywhereInWord = { "fuck", "shit", "cunt", "bitch", "asshole", "motherf" };
        private static readonly string[] WholeWord = { "ass", "arse", "bastard", "dick", "cock", "pussy", "whore", "slut", "wanker", "twat", "fag", "nazi" };

        private static readonly Regex Filter = new Regex(
            "(" + string.Join("|", AnywhereInWord.Select(Regex.Escape)) + ")|\\b(" + string.Join("|", WholeWord.Select(Regex.Escape)) + ")(e?s)?\\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static bool Contains(string text) => !string.IsNullOrEmpty(text) && Filter.IsMatch(text);
    }
}
