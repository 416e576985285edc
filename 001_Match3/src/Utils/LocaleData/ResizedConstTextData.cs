namespace Utils.LocaleData
{
    // текст как есть, выводимый шрифтом размера Size (тег TMP <size>)
    public class ResizedConstTextData : ConstTextData
    {
        public readonly float Size;

        public ResizedConstTextData(string text, float size) : base(text)
        {
            Size = size;
        }

        public override string Localize()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<size={0}>{1}</size>", Size, base.Localize());
        }
    }
}
