using Welrafen.MCMU.GD;
using System;
using System.Collections.Generic;

namespace Events.UIEvents.Town
{
    public class OpenDialogueEvent : UIEventBase
    {
        public readonly DialogueContainer DialogueContainer;
        public readonly Action Callback;

        public OpenDialogueEvent(DialogueContainer dialogueContainer, Action callback = null)
        {
            DialogueContainer = dialogueContainer;
            Callback = callback;
        }

        // The events are raised once the dialogue is over.
        public OpenDialogueEvent(DialogueContainer dialogueContainer, List<UIEventBase> postEvents)
            : this(dialogueContainer, new UIEventsContainer(postEvents).Execute)
        {
        }
    }
}
