/*
 * One wheel sector: an icon id, matched against icon object names in the elements view, and its
 * label text.
 */
using System;

namespace UI.FortuneWheelUI
{
    [Serializable]
    public class FortuneWheelElement
    {
        public string Icon;
        public string Text;

        public FortuneWheelElement(string icon, string text)
        {
            Icon = icon;
            Text = text;
        }
    }
}
