using System.Collections.Generic;
using UI;
using UI.LoginFBUI;
using UnityEngine;
using UnityEngine.UI;
using Welrafen.Managers.Social;
using Xunit;

public class ScreenTests : SessionTest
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
        Assert.Equal(UiBase.UIBaseState.Hidden, window.State);
        Assert.DoesNotContain(window, UiManager.GetRealVisible());
    }

    [Fact]
    public void TheFacebookLoginWindowsLoginIsCancelledOnTheStandInAndClosesTheWindowLeavingThePlayersFacebookId()
    {
        var session = NewSession();
        var window = new GameObject("loginFB").AddComponent<LoginFBUI>();
        var login = UITests.Child<Button>(window, "OnLoginClick");
        window.SetGameSession(session);
        var (succeeded, onSuccess) = (false, FacebookManager.Instance.OnLoginSuccess);
        FacebookManager.Instance.OnLoginSuccess = () => succeeded = true;
        try
        {
            window.Initialize().ShowWindow();
            login.onClick.Invoke();
            Assert.True(window.IsVisible());

            EngineLoop.Frame();
            Assert.Equal(UiBase.UIBaseState.Hidden, window.State);
            Assert.False(succeeded || FacebookManager.Instance.IsAuthenticated);
            Assert.Null(FacebookManager.Instance.User);
            Assert.Equal("", session.PlayerProgress.facebookID);

            // the window closes whatever the answer; the answer itself, as any caller gets it
            var answers = new List<bool>();
            FacebookManager.Instance.Login(answers.Add, true);
            EngineLoop.Frame();
            Assert.Equal(new[] { false }, answers);
        }
        finally
        {
            FacebookManager.Instance.OnLoginSuccess = onSuccess;
        }
    }
}
