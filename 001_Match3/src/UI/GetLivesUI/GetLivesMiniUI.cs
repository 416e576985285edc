/*
 * A variant of GetLivesUIBase with no added members. GetLivesUI switches to it once lives are at
 * maximum.
 */
using UI.Widgets.Lives;
using UnityEngine;

namespace UI.GetLivesUI
{
    public class GetLivesMiniUI : GetLivesUIBase
    {

    }
}
