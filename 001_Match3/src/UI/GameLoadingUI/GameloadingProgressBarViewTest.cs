using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Localization;
using Welrafen.MCMU.Utils;
using MCMU.Utils;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace UI.GameLoadingUI
{
    public class GameloadingProgressBarViewTest : MonoBehaviour { }
}
