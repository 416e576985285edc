using System;
using Events.UIEvents;
using UnityEngine;
using Utils;
using Action = System.Action;
using EventHandler = EventHandlers.EventHandler;

namespace UI.Stories.LoadingUI
{
       public class LevelButtonClicked : UIEventBase
       {
       }
}
