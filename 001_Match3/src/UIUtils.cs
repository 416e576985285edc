using Utils.LocaleData;

// тексты UI, зависящие от числа
public static class UIUtils
{
    // форма слова по числу (1 предмет, 2 предмета, 5 предметов): ключ формы, переведённый
    public static string GetForm(int num, string form1Key, string form2Key, string form3Key)
    {
        int n = System.Math.Abs(num) % 100;
        int last = n % 10;
        string key = n >= 11 && n <= 14 ? form3Key : last == 1 ? form1Key : last >= 2 && last <= 4 ? form2Key : form3Key;
        return new LocalizedTextData(key).Localize();
    }
}
