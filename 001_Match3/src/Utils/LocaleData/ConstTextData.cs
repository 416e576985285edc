namespace Utils.LocaleData
{
    // текст как есть, без перевода
    public class ConstTextData : TextDataBase
    {
        public readonly string Text;

        public ConstTextData(string text)
        {
            Text = text;
        }

        public override string Localize()
        {
            return Text;
        }
    }
}
