using System.Xml;
using Welrafen.Helpers.JSON;

/// <summary>
/// Ответ сервера: текст тела, который можно прочитать как XML или JSON.
/// </summary>
public class ServerResponce
{
    private readonly string _text;

    public ServerResponce(string text)
    {
        _text = text ?? string.Empty;
    }

    public T ToObject<T>()
    {
        return JsonHelper.Deserialize<T>(_text);
    }

    public XmlDocument ToXml()
    {
        var document = new XmlDocument { XmlResolver = null };
        document.LoadXml(_text);
        return document;
    }

    public override string ToString()
    {
        return _text;
    }
}
