/*
 * Read-only dialogue line data: world and after-level numbers, speaking character, emotion,
 * placement, modifier and text, typed by enums nested in DialogueTemplate.
 */
namespace Welrafen.MCMU.GD
{
    public interface IDialogueTemplate
    {
        int GetWorld { get; }
        int GetAfterLevelComplete { get; }
        string GetCharacter { get; }
        DialogueTemplate.CharacterEmotion GetEmotion { get; }
        DialogueTemplate.CharacterPosition GetPosition { get; }
        DialogueTemplate.CharacterVerticalPosition GetVerticalPosition { get; }
        DialogueTemplate.CharacterModifer GetModifier { get; }
        string GetText { get; }
    }
}
