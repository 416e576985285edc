/*
 * Holds the authored dialogue data for an expedition. Each dialogue, looked up by ID, carries
 * camera focus settings, NPC rotations to apply and a list of phrases. Triggers tie grid cells to
 * dialogue IDs. Phrase and DialogueCharacterSetting both serve as IDialogueTemplate entries; each
 * Phrase forwards every getter to its ActiveCharacter.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Expeditions.Managers;
using Expeditions.Map;
using UnityEngine;
using UnityEngine.Serialization;

namespace Expeditions.Narrative
{
    public class DialogueConfig : ScriptableObject
    {
        /// <summary>
        /// DialoguesManager takes the first entry whose ID matches, so later entries with a
        /// repeated ID are never shown.
        /// </summary>
        public List<Dialogue> Dialogues;
        /// <summary>
        /// Every trigger whose Cell becomes visible fires, so several triggers on one cell all
        /// show.
        /// </summary>
        public List<DialogueTrigger> Triggers;
    }

    [Serializable]
    public class Dialogue
    {
        public string ID;
        public CameraManager.CameraFocusSettings Camera;
        public List<NPCRotationInfo> Rotation;
        public List<Phrase> Phrases;
    }
    
    [Serializable]
    public class DialogueCharacterSetting : IDialogueTemplate
    {
        public ExpeditionDialogueCharacter Character;
        public DialogueTemplate.CharacterEmotion Emotion;
        public DialogueTemplate.CharacterPosition Position;
        public DialogueTemplate.CharacterVerticalPosition VerticalPosition;
        [SerializeField]
        public string _text;
        
        public int GetWorld => -1;
        public int GetAfterLevelComplete => -1;
        /// <summary>
        /// The character is reported by its enum name.
        /// </summary>
        public string GetCharacter => Character.ToString();
        public DialogueTemplate.CharacterEmotion GetEmotion => Emotion;
        public DialogueTemplate.CharacterPosition GetPosition => Position;
        public DialogueTemplate.CharacterVerticalPosition GetVerticalPosition => VerticalPosition;
        public DialogueTemplate.CharacterModifer GetModifier => DialogueTemplate.CharacterModifer.None;
        public string GetText => _text;
    }

    [Serializable]
    public class Phrase : IDialogueTemplate
    {
        /// <summary>
        /// FormerlySerializedAs lets data serialized under the listed name load into this field.
        /// </summary>
        [FormerlySerializedAs("_activeCharacter")]
        public DialogueCharacterSetting ActiveCharacter;
        [FormerlySerializedAs("_nonAtiveCharacter")]
        public DialogueCharacterSetting NonAtiveCharacter;

        public override string ToString()
        {
            return $"Character: {ActiveCharacter.GetCharacter}, emotion: {ActiveCharacter.GetEmotion}, position: {ActiveCharacter.GetPosition}, text: {ActiveCharacter.GetText}";
        }

        public int GetWorld => -1;
        public int GetAfterLevelComplete => -1;
        /// <summary>
        /// None of these getters read NonAtiveCharacter; world and after-level values are fixed at
        /// -1.
        /// </summary>
        public string GetCharacter => ActiveCharacter.GetCharacter;
        public DialogueTemplate.CharacterEmotion GetEmotion => ActiveCharacter.GetEmotion;
        public DialogueTemplate.CharacterPosition GetPosition => ActiveCharacter.GetPosition;
        public DialogueTemplate.CharacterVerticalPosition GetVerticalPosition => ActiveCharacter.GetVerticalPosition;
        public DialogueTemplate.CharacterModifer GetModifier => ActiveCharacter.GetModifier;
        public string GetText => ActiveCharacter.GetText;
    }

    [Serializable]
    public class DialogueTrigger
    {
        public string DialogueID;
        public GridPosition Cell;
    }
}
