/*
 * Empty UI event that only marks a level button click by its type.
 */
using System;
using Events.UIEvents;
using UnityEngine;
using Utils;
using Action = System.Action;

namespace UI.Stories.LoadingUI
{
       public class LevelButtonClicked : UIEventBase
       {
       }
}
