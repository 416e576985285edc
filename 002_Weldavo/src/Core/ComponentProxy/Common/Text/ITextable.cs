namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public interface ITextable
    {
        ITextable target { get; }

        string text { get; set; }

        TMPro.TMP_FontAsset font { get; set; }

        float fontSize { get; set; }

        float fontSizeMin { get; set; }

        float fontSizeMax { get; set; }

        bool enableAutoSizing { get; set; }
    }
}
