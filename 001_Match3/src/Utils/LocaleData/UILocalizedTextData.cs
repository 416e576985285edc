using System.Collections.Generic;
using System.Linq;

namespace Utils.LocaleData
{
    // текст UI из частей (числа и ключи локализации), склеиваемых при выводе через separator
    public class UILocalizedTextData
    {
        public readonly List<TextDataBase> Parts;
        public readonly string Separator;

        public UILocalizedTextData(TextDataBase part) : this(new List<TextDataBase> { part }, null)
        {
        }

        public UILocalizedTextData(List<TextDataBase> parts, string separator)
        {
            Parts = parts ?? new List<TextDataBase>();
            Separator = separator ?? string.Empty;
        }

        public string Localize()
        {
            return string.Join(Separator, Parts.Select(p => p.Localize()));
        }
    }
}
