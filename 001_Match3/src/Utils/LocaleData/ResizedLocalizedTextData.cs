namespace Utils.LocaleData
{
    // ключ локализации, перевод выводится шрифтом размера Size (тег TMP <size>)
    public class ResizedLocalizedTextData : LocalizedTextData
    {
        public readonly float Size;

        public ResizedLocalizedTextData(string key, float size) : base(key)
        {
            Size = size;
        }

        public override string Localize()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<size={0}>{1}</size>", Size, base.Localize());
        }
    }
}
