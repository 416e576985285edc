/*
 * An empty MonoBehaviour with no members or behaviour of its own.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Utils;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace UI.GameLoadingUI
{
    public class GameloadingProgressBarViewTest : MonoBehaviour { }
}
