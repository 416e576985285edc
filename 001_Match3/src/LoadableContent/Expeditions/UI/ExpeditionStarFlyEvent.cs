/*
 * Carries a position, a star count and a completion callback as a UI event. ExpeditionsHUD plays a
 * star fly effect between the stars widget pivot and that position, handing the callback on.
 */
using System;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionStarFlyEvent : Events.UIEvents.UIEventBase
    {
        public Vector2 Position { get; }

        public int Count { get; }

        public Action Callback { get; }

        public ExpeditionStarFlyEvent(Vector2 position, int count, Action callback)
        {
            Position = position;
            Count = count;
            Callback = callback;
        }
    }
}
