/*
 * One line of dialogue read from game data: a character, an emotion, a position, an optional
 * modifier and the text, tied to World and AfterLevelComplete numbers. Enum fields are stored in
 * JSON by name through StringEnumConverter, so the data holds "Happy" rather than a number. The
 * Get* properties expose these fields through IDialogueTemplate.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Welrafen.MCMU.GD
{
    [Serializable]
    public class DialogueTemplate : GameDataTemplateBase, IDialogueTemplate
    {
        /// <summary>
        /// World and AfterLevelComplete start at -1, which fails ValidateSelf, so every validated
        /// entry must supply both.
        /// </summary>
        [HideInInspector]
        public int World = -1;
        [HideInInspector]
        public int AfterLevelComplete = -1;

        public string Character;
        [JsonConverter(typeof(StringEnumConverter))]
        public CharacterEmotion Emotion;
        [JsonConverter(typeof(StringEnumConverter))]
        public CharacterPosition Position;
        [HideInInspector][JsonConverter(typeof(StringEnumConverter))]
        public CharacterModifer Modifier;
        public string Text;

        public override void ValidateSelf()
        {
            // Bounds are inclusive, so a World of 0 throws while an AfterLevelComplete of 0
            // passes.
            ValidateIntInRange(World, 1, int.MaxValue);
            ValidateIntInRange(AfterLevelComplete, 0, int.MaxValue);
        }

        public override void ValidateReferences(GameData gameData)
        {
        }

        public enum CharacterEmotion
        {
            Neutral,
            Happy,
            Sad,
            Fear,
            Careless,
            Calm,
            Worry,
            Surprise,
            Angry,
            Idea,
            Boastful,
            Thinking
        }
        /// <summary>
        /// Modifier is hidden in the inspector but is still read from JSON by enum name.
        /// </summary>
        public enum CharacterModifer
        {
            None,
            Mic
        }
        public enum CharacterPosition
        {
            Left,
            Right
        }
        public enum CharacterVerticalPosition
        {
            Center,
            Top,
            Bottom
        }

        public int GetWorld => World;
        public int GetAfterLevelComplete => AfterLevelComplete;
        public string GetCharacter => Character;
        public CharacterEmotion GetEmotion => Emotion;
        public CharacterPosition GetPosition => Position;
        /// <summary>
        /// Always Center, because no field backs it, so data cannot change it.
        /// </summary>
        public CharacterVerticalPosition GetVerticalPosition => CharacterVerticalPosition.Center;
        public CharacterModifer GetModifier => Modifier;
        public string GetText => Text;
        
        public string GetFadedCharacter { get; }
        public CharacterEmotion GetFadedEmotion { get; }
        public CharacterPosition GetFadedPosition { get; }
        public CharacterVerticalPosition GetFadedVerticalPosition { get; }

        /// <summary>
        /// Lists every field except World, which makes log lines easy to match to their level.
        /// </summary>
        public override string ToString() => $"After level: {AfterLevelComplete}, character: {Character}, emotion: {Emotion}, position: {Position}, modifier: {Modifier}, text: {Text}";
    }
}
