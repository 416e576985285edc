namespace Utils.LocaleData
{
    // ключ локализации, переводится при выводе
    public class LocalizedTextData : TextDataBase
    {
        public readonly string Key;

        public LocalizedTextData(string key)
        {
            Key = key;
        }

        public override string Localize()
        {
            return LocalizeKey(Key);
        }
    }
}
