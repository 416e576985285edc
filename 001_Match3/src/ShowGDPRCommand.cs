/*
 * Shows a GDPR consent popup until the player accepts. The precondition returns GdprAccepted when
 * consent is already recorded, so CommandProcessor refuses, and logs, a second showing. The popup
 * offers a terms action that opens a page and reopens the popup, and an Accept action that sets
 * the flag. Dismissing the popup also reopens it, so Accept is the only way out.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using UnityEngine;

public class ShowGDPRCommand : CommandBase
{
    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(
                () => IsAccepted(playerProgress) ? RequirementCheckResult.GdprAccepted : RequirementCheckResult.Ok,
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        CreatePopup(gameSession);
    }

    /// <summary>
    /// Each reopen builds a fresh popup through this same method.
    /// </summary>
    private static void CreatePopup(GameSession gameSession)
    {
        MNPopup myPopup = new MNPopup("Important", "By choosing Accept, I agree with the Terms of Use and Privacy Policy");
        myPopup.AddAction("Terms of Use", () =>
        {
            Debug.Log("GDPR window: show tearms of use");
            Application.OpenURL("http://studio.example/en/terms-of-service");
            CreatePopup(gameSession);
        });
        myPopup.AddAction("Accept", () =>
        {
            Debug.Log("GDPR window: accept");
            // Runs directly rather than through CommandProcessor, so no preconditions, analytics
            // or save happen for it here.
            new SetGDPRStateCommand(true).Execute(gameSession);
        });
        myPopup.AddDismissListener(() =>
        {
            Debug.Log("GDPR window: dismiss. Quit the application");
            // The popup is rebuilt instead of closing, despite the log text.
            CreatePopup(gameSession);
        });
        myPopup.Show();
    }

    public bool IsAccepted(PlayerProgress playerProgress)
    {
        return playerProgress.GdprState.IsAccepted;
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()}";
    }
}
