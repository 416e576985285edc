/*
 * Tutorial window whose only member is a UIHighlighter for other code to drive.
 */
using Garrorex.UI;

namespace UI.AirBalloonTutorialUI
{
    public class AirBalloonLevelTutorialUI : WindowUIBase, IAlwaysVisibleUI
    {
        public UIHighlighter Highlighter;
    }
}
