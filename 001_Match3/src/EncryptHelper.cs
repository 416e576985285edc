public static class EncryptHelper
{
    public static string Encrypt(this string text)
    {
        return EncryptOrDecrypt(text, "ENCRYPTION_KEY_PLACEHOLDER");
    }

    public static string Decrypt(this string encryptedText)
    {
        return EncryptOrDecrypt(encryptedText, "ENCRYPTION_KEY_PLACEHOLDER");
    }

    private static string EncryptOrDecrypt(string text, string key)
    {
        return text;
    }

}
