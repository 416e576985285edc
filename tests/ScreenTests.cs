using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    [Fact]
    public void AWindowsButtonsCallTheUIActionsOfTheirNameAndClosingTakesItOffTheVisibleList()
    {
        var window = new GameObject("window").AddComponent<WindowUIBase>();
        var veil = new GameObject("OnDarkVeilClicked").AddComponent<Button>();
        var other = new GameObject("Clear").AddComponent<Button>();
        veil.transform.SetParent(window.transform);
        other.transform.SetParent(window.transform);

        window.Initialize().ShowWindow();
        other.onClick.Invoke();
        Assert.True(window.IsVisible());
        Assert.Contains(window, UiManager.GetRealVisible());

        veil.onClick.Invoke();
        Assert.Equal(UiBase.UIBaseState.TweenOut, window.State);
        Assert.DoesNotContain(window, UiManager.GetRealVisible());
    }
}
